/*
 * Rebuilds the property panel whenever the control's DataContext becomes a VisualObject whose
 * Model is a BasaltVisualModel. It picks which panels show, what MainPanel binds to and whether
 * the content text box is editable. The binding button opens SetupBindingWindow over the same
 * model and then re-reads its bindings. The reset button removes the one binding key the model's
 * type uses. ResetBtnVisibility is the state all handlers share, and the reset button's visibility
 * is bound to it. Any other DataContext hides the whole property grid.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Core;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.PropertyGrid
{
    /// <summary>
    /// PropertiesView.xaml 的交互逻辑
    /// </summary>
    public partial class PropertiesView : UserControl
    {
        public PropertiesView()
        {
            InitializeComponent();

            // Both bindings use this control as their source, so the two visibility dependency
            // properties below drive ContentPanel and ResetBtn whatever MainPanel's DataContext
            // is.
            Binding binding = new Binding("ContentPanelVisibility");
            binding.Source = this;
            ContentPanel.SetBinding(VisibilityProperty, binding);

            ResetBtn.SetBinding(VisibilityProperty, new Binding("ResetBtnVisibility") { Source = this });

            this.DataContextChanged += PropertiesView_DataContextChanged;
        }

        /// <summary>
        /// Content-control models get the TextPanel, with MainPanel bound to the content model.
        /// Other Basalt models get the ContentPanel, with the text box disabled. In both cases a
        /// non-empty binding source name swaps the text box for a label. A DataContext that is not
        /// a VisualObject, or whose Model is not Basalt, falls through to hiding the grid.
        /// </summary>
        private void PropertiesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            VisualObject visualObj = DataContext as VisualObject;
            if (visualObj != null)
            {
                BasaltVisualModel visualModel = visualObj.Model as BasaltVisualModel;
                if (visualModel != null)
                {
                    ContentControlVisualModel ContentControlVisualModel = visualObj.Model as ContentControlVisualModel;
                    if (ContentControlVisualModel != null)
                    {
                        // Clearing first makes WPF re-evaluate MainPanel's bindings even when the
                        // same model is selected again, since assigning an equal value raises no
                        // change.
                        MainPanel.DataContext = null;
                        MainPanel.DataContext = ContentControlVisualModel;

                        // The button-event section shows only for ButtonVisualModel; the
                        // non-content branch always collapses it.
                        ButttonEventGrid.Visibility = visualObj.Model is ButtonVisualModel ? Visibility.Visible : Visibility.Collapsed;
                        // && binds tighter than ||, so this reads (text box whose text binding
                        // check returns true) or (content binding check returns true); either one
                        // locks the content text box.
                        if (visualObj.Model is TextBoxVisualModel textBoxVisualModel && textBoxVisualModel.EnsureTextPropertyBinding() || ContentControlVisualModel.EnsureContentPropertyBinding())
                        {
                            ContentTxt.IsEnabled = false;
                        }
                        else
                        {
                            ContentTxt.IsEnabled = true;
                        }

                        ContentPanel.Visibility = Visibility.Collapsed;
                        TextPanel.Visibility = Visibility.Visible;

                        // Same two checks as above, content first, so the reset button follows the
                        // condition that locked the text box.
                        if (ContentControlVisualModel.EnsureContentPropertyBinding() || (visualObj.Model is TextBoxVisualModel boundTextBox && boundTextBox.EnsureTextPropertyBinding()))
                        {
                            ResetBtnVisibility = Visibility.Visible;
                        }
                        else
                        {
                            ResetBtnVisibility = Visibility.Collapsed;
                        }

                        // Runs after the general check and overwrites its result, so for a
                        // tool-window button only EnsureToolPropertyBinding decides.
                        if (visualObj.Model is ShowToolWindowButtonVisualModel showToolWindowButtonVisualModel)
                        {
                            if (showToolWindowButtonVisualModel.EnsureToolPropertyBinding())
                            {
                                ResetBtnVisibility = Visibility.Visible;
                            }
                            else
                            {
                                ResetBtnVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else
                    {
                        // Each known non-content type checks its own key: Tool, Source, Flag or
                        // PointCloud. For any type not listed, ResetBtnVisibility keeps the value
                        // the previous selection left.
                        ButttonEventGrid.Visibility = Visibility.Collapsed;

                        if (visualObj.Model is ResultControlVisualModel resultControlVisualModel)
                        {
                            // A null PropertyBindings dictionary counts as no binding, so the
                            // button is hidden rather than an exception thrown.
                            if (resultControlVisualModel.PropertyBindings != null && resultControlVisualModel.PropertyBindings.ContainsKey("Tool"))
                            {
                                ResetBtnVisibility = Visibility.Visible;
                            }
                            else
                            {
                                ResetBtnVisibility = Visibility.Collapsed;
                            }
                        }
                        else if (visualObj.Model is ImageDisplayControlVisualModel imageDisplayControlVisualModel)
                        {
                            if (imageDisplayControlVisualModel.PropertyBindings != null && imageDisplayControlVisualModel.PropertyBindings.ContainsKey("Source"))
                            {
                                ResetBtnVisibility = Visibility.Visible;
                            }
                            else
                            {
                                ResetBtnVisibility = Visibility.Collapsed;
                            }
                        }
                        else if (visualObj.Model is BoolLampVisualModel boolLampVisualModel)
                        {
                            if (boolLampVisualModel.PropertyBindings != null && boolLampVisualModel.PropertyBindings.ContainsKey("Flag"))
                            {
                                ResetBtnVisibility = Visibility.Visible;
                            }
                            else
                            {
                                ResetBtnVisibility = Visibility.Collapsed;
                            }
                        }
                        else if (visualObj.Model is PointCloudDisplayControlVisualModel pointCloudDisplayControlVisualModel)
                        {
                            if (pointCloudDisplayControlVisualModel.PropertyBindings != null && pointCloudDisplayControlVisualModel.PropertyBindings.ContainsKey("PointCloud"))
                            {
                                ResetBtnVisibility = Visibility.Visible;
                            }
                            else
                            {
                                ResetBtnVisibility = Visibility.Collapsed;
                            }
                        }

                        // Here the text box is always disabled and MainPanel binds to the base
                        // Basalt model.
                        ContentPanel.Visibility = Visibility.Visible;
                        TextPanel.Visibility = Visibility.Collapsed;
                        MainPanel.DataContext = visualModel;
                        ContentTxt.IsEnabled = false;
                    }

                    // An empty or null name keeps the text box visible; otherwise the name is
                    // shown as both label content and tooltip.
                    if (!string.IsNullOrEmpty(visualModel.GetBindingSourceName()))
                    {
                        ContentLabel.Visibility = Visibility.Visible;
                        ContentTxt.Visibility = Visibility.Collapsed;
                        ContentLabel.ToolTip = visualModel.GetBindingSourceName();
                        ContentLabel.Content = visualModel.GetBindingSourceName();
                    }
                    else
                    {
                        ContentLabel.Visibility = Visibility.Collapsed;
                        ContentTxt.Visibility = Visibility.Visible;
                    }

                    // Returning skips the collapse below, which is reached only for a
                    // non-VisualObject DataContext or a non-Basalt model.
                    this.PropertyGrid.Visibility = Visibility.Visible;
                    return;
                }
            }
            this.PropertyGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes, so the checks after it see the bindings the
        /// dialog left on the model. Unlike the DataContext handler, this only turns the reset
        /// button and label on; it never collapses them.
        /// </summary>
        private void OnClick_Binding(object sender, RoutedEventArgs e)
        {
            Log.LogEventEnter("", "OnClick_Binding");
            VisualObject visualObj = DataContext as VisualObject;
            if (visualObj != null)
            {
                BasaltVisualModel visualModel = visualObj.Model as BasaltVisualModel;
                if (visualModel != null)
                {
                    // BindingSource goes to the dialog as DataBindingSource and is null unless the
                    // dependency property was set. Owner is the window hosting this view.
                    var setupBindingDialog = new SetupBindingWindow(visualModel)
                    {
                        DataBindingSource = this.BindingSource,
                        Owner = Window.GetWindow(this)
                    };
                    setupBindingDialog.ShowDialog();

                    // Content-control models are judged by their Ensure checks. Any other model
                    // shows reset as soon as it has any binding entry, not only its own key.
                    if (visualModel is ContentControlVisualModel model)
                    {
                        if (model.EnsureContentPropertyBinding() || (visualModel is TextBoxVisualModel textBoxVisualModel && textBoxVisualModel.EnsureTextPropertyBinding()))
                        {
                            ContentTxt.IsEnabled = false;
                            ResetBtnVisibility = Visibility.Visible;
                        }
                        else if (visualModel is ShowToolWindowButtonVisualModel showToolWindowButtonVisualModel && showToolWindowButtonVisualModel.EnsureToolPropertyBinding())
                        {
                            ResetBtnVisibility = Visibility.Visible;
                        }
                    }
                    else if (visualModel.PropertyBindings != null && visualModel.PropertyBindings.Count > 0)
                    {
                        ResetBtnVisibility = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(visualModel.GetBindingSourceName()))
                    {
                        ContentLabel.Visibility = Visibility.Visible;
                        ContentTxt.Visibility = Visibility.Collapsed;
                        ContentLabel.ToolTip = visualModel.GetBindingSourceName();
                        ContentLabel.Content = visualModel.GetBindingSourceName();
                    }
                }
            }
            Log.LogEventLeave("", "OnClick_Binding");
        }

        /// <summary>
        /// The label is swapped back for the text box for every VisualObject, even one whose model
        /// has no binding to remove.
        /// </summary>
        private void OnClick_Reset(object sender, RoutedEventArgs e)
        {
            Log.LogEventEnter("", "OnClick_Reset");
            VisualObject visualObj = DataContext as VisualObject;
            if (visualObj != null)
            {
                ContentLabel.Visibility = Visibility.Collapsed;
                ContentTxt.Visibility = Visibility.Visible;

                // Text-box and tool-window models are tested first and each removes its binding
                // through its own Remove call; other content models drop the Content binding. The
                // text is cleared except for tool-window buttons.
                if (visualObj.Model is ContentControlVisualModel contentControlVisualModel)
                {
                    if (visualObj.Model is TextBoxVisualModel textBoxVisualModel)
                    {
                        textBoxVisualModel.RemoveTextPropertyBinding();
                        ContentTxt.Text = string.Empty;
                    }
                    else if (visualObj.Model is ShowToolWindowButtonVisualModel showToolWindowButtonVisualModel)
                    {
                        showToolWindowButtonVisualModel.RemoveToolPropertyBinding();
                    }
                    else
                    {
                        contentControlVisualModel.RemoveContentPropertyBinding();
                        ContentTxt.Text = string.Empty;
                    }
                    MainPanel.DataContext = contentControlVisualModel;
                    ContentTxt.IsEnabled = true;
                    ResetBtnVisibility = Visibility.Collapsed;
                }
                else if (visualObj.Model is ResultControlVisualModel resultControlVisualModel)
                {
                    if (resultControlVisualModel.PropertyBindings != null && resultControlVisualModel.PropertyBindings.ContainsKey("Tool"))
                    {
                        resultControlVisualModel.PropertyBindings.Remove("Tool");
                        ResetBtnVisibility = Visibility.Collapsed;
                    }
                }
                else if (visualObj.Model is ImageDisplayControlVisualModel imageDisplayControlVisualModel)
                {
                    if (imageDisplayControlVisualModel.PropertyBindings != null && imageDisplayControlVisualModel.PropertyBindings.ContainsKey("Source"))
                    {
                        imageDisplayControlVisualModel.PropertyBindings.Remove("Source");
                        ResetBtnVisibility = Visibility.Collapsed;
                    }
                }
                else if (visualObj.Model is ShowToolWindowButtonVisualModel showToolWindowButtonVisualModel)
                {
                    if (showToolWindowButtonVisualModel.PropertyBindings != null && showToolWindowButtonVisualModel.PropertyBindings.ContainsKey("Tool"))
                    {
                        showToolWindowButtonVisualModel.PropertyBindings.Remove("Tool");
                        ResetBtnVisibility = Visibility.Collapsed;
                    }
                }
                else if (visualObj.Model is BoolLampVisualModel boolLampVisualModel)
                {
                    if (boolLampVisualModel.PropertyBindings != null && boolLampVisualModel.PropertyBindings.ContainsKey("Flag"))
                    {
                        boolLampVisualModel.PropertyBindings.Remove("Flag");
                        ResetBtnVisibility = Visibility.Collapsed;
                    }
                }
                else if (visualObj.Model is PointCloudDisplayControlVisualModel pointCloudDisplayControlVisualModel)
                {
                    if (pointCloudDisplayControlVisualModel.PropertyBindings != null && pointCloudDisplayControlVisualModel.PropertyBindings.ContainsKey("PointCloud"))
                    {
                        pointCloudDisplayControlVisualModel.PropertyBindings.Remove("PointCloud");
                        ResetBtnVisibility = Visibility.Collapsed;
                    }
                }
            }
            Log.LogEventLeave("", "OnClick_Reset");
        }

        /// <summary>
        /// Shows reset once the enabled content box holds non-empty text, so that content can be
        /// cleared through OnClick_Reset. Disabled boxes and tool-window buttons are ignored.
        /// Emptying the text never hides the button.
        /// </summary>
        private void ContentTxt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null && textbox.IsEnabled)
            {
                if (!string.IsNullOrEmpty(textbox.Text))
                {
                    VisualObject visualObj = DataContext as VisualObject;

                    if (visualObj != null && (visualObj.Model is ContentControlVisualModel && !(visualObj.Model is ShowToolWindowButtonVisualModel)))
                    {
                        ResetBtnVisibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Source of ContentPanel's Visibility binding. It is registered with null metadata, so its
        /// default is Visibility.Visible, the enum's zero value.
        /// </summary>
        public Visibility ContentPanelVisibility
        {
            get { return (Visibility)GetValue(ContentPanelVisibilityProperty); }
            set { SetValue(ContentPanelVisibilityProperty, value); }
        }

        /// <summary>
        /// Handed to SetupBindingWindow as DataBindingSource; defaults to null.
        /// </summary>
        public IEnumerable BindingSource
        {
            get { return (IEnumerable)GetValue(BindingSourceProperty); }
            set { SetValue(BindingSourceProperty, value); }
        }

        /// <summary>
        /// Reset-button state written by the handlers here and bound to ResetBtn. It defaults to
        /// Visible until a handler sets it.
        /// </summary>
        public Visibility ResetBtnVisibility
        {
            get { return (Visibility)GetValue(ResetBtnVisibilityProperty); }
            set { SetValue(ResetBtnVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ContentPanelVisibilityProperty =
               DependencyProperty.Register("ContentPanelVisibility", typeof(Visibility), typeof(PropertiesView), null);

        public static readonly DependencyProperty BindingSourceProperty =
            DependencyProperty.Register("BindingSource", typeof(IEnumerable), typeof(PropertiesView), null);

        public static readonly DependencyProperty ResetBtnVisibilityProperty =
               DependencyProperty.Register("ResetBtnVisibility", typeof(Visibility), typeof(PropertiesView), null);
    }
}
