/*
 * Hosts a visual HMI designer tied to a tool block loaded from a file path, and serves as both the
 * expression resolver and the event-dispatcher resolver for the previews it builds. The
 * constructor creates three dispatchers, tries to load the tool block, and puts a 928x500 Page on
 * the canvas. On Loaded it links the property grid to the designer's selection and the block's
 * tags, and hooks up the toolbox and outline views. Controls added by toolbox double-click or by
 * drop carry handler names that ResolveDispatcher later maps back to these dispatchers. Save and
 * Load move the root's child models to and from a .visiondesign file, and closing a preview stops
 * continuous runs and closes cameras.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using System.Xaml;
using BraviLio.Common.WPF.Editor.VisualDesigner;
using BraviLio.Common.WPF.Editor.VisualDesigner.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Editor.VisualDesigner.HMI;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Events;
using BraviLio.Common.WPF.Runtime.WPF.Events;
using BraviLio.Common.WPF.Runtime.WPF.Attributes.Controls;
using BraviLio.Tool.UI.VisualDesigner.UI.ToolBox;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;
using BraviLio.Tool.UI.VisualDesigner.UI.OutlineGrid;
using BraviLio.Tool.UI.VisualDesigner.UI.Utils;
using BraviLio.Core;
using BraviLio.Tool.UI.VisualDesigner.UI.PropertyGrid;
using BraviLio.Serialization;


namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    /// <summary>
    /// DesignerControl.xaml 的交互逻辑
    /// </summary>
    public partial class DesignerControl : UserControl, IPropertyExpressionResolver, IEventDispatcherResolver
    {

        /// <summary>
        /// Stays null if the constructor's load fails; each use in this class either checks it or
        /// goes through the null-conditional operator.
        /// </summary>
        public BasaltToolBlock BasaltToolBlock { get; set; }

        /// <summary>
        /// Init-only, so only the constructor or an object initializer can set it; the constructor
        /// gives it a dispatcher bound to this control.
        /// </summary>
        public BasaltRunTaskDispatcher RunTaskDispatcher { get; init; }

        public ShowToolWindowDispatcher ShowToolWindowDispatcher { get;set; }

        /// <summary>
        /// Raised from Unloaded with _updateProjectFlag, telling the host whether a project save
        /// succeeded while the designer was open.
        /// </summary>
        public Action<bool> OnDesignerWindowClosing { get; set; }

        public BasaltContinueRunTaskDispatcher ContinueRunTaskDispatcher { get; set; }

        public DesignerControl(string path)
        {
            // Must run before the designer field is used below, because the canvas comes from the
            // XAML.
            InitializeComponent();
            this.RunTaskDispatcher = new BasaltRunTaskDispatcher(this);
            this.ShowToolWindowDispatcher = new ShowToolWindowDispatcher(this);
            this.ContinueRunTaskDispatcher = new BasaltContinueRunTaskDispatcher(this);

            // A failed load is logged and shown in a message box instead of thrown, so the
            // designer still opens, just without a tool block.
            try
            {
                BasaltToolBlock = new BasaltToolBlock(path);
            }
            catch(Exception ex) 
            {
                Log.LogShow("Error:DesignerWindow_InitToolBlock:path is " + path + ".", LogLevel.Error, true, false);
                MessageBox.Show(ex.Message);
            }            

            // Seeds the canvas with a Page model at the origin, sized 928x500.
            this.designer.AddVisualObject(
                new VisualObject(
                    this.designer.Context,
                    new BasaltVisualModel(typeof(Page)),
                    new Point(0, 0),
                    new Size(928, 500)
                )
            );
            this.Loaded += DesignerControl_Loaded;
            this.Unloaded += DesignerControl_Unloaded;
        }

        /// <summary>
        /// Closes the camera of every CameraSourceTool in the block. Both Unloaded and a closing
        /// preview call it, so it can run more than once in a session.
        /// </summary>
        public void OnClosing()
        {
            if (BasaltToolBlock!=null)
            {
                if(BasaltToolBlock.ToolBlock != null)
                {
                    foreach (var tool in BasaltToolBlock.ToolBlock.Tools)
                    {
                        if (tool is CameraSourceTool)
                        {
                            (tool as CameraSourceTool).closeCamera();
                        }
                    }
                }
              
            }
        }

        private void DesignerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the Loaded handler means the control won't run the wiring in
            // DesignerControl_Loaded again if it is put back into the visual tree.
            this.Loaded -= DesignerControl_Loaded;

            OnClosing();
            this.OnDesignerWindowClosing?.Invoke(this._updateProjectFlag);
        }

        /// <summary>
        /// Set by the first Save dialog or by Load. Once set, Save writes to this path without
        /// asking again.
        /// </summary>
        public string ProjectFilePath = null;
        bool _updateProjectFlag = false;

        private void DesignerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The property grid is bound only when a tool block exists, because its binding source
            // is the block's tags.
            if (this.BasaltToolBlock!=null)
            {
                // Binds the grid's DataContext to the designer's SelectedObject, so the grid
                // always edits whatever is selected on the canvas.
                var binding = new System.Windows.Data.Binding("SelectedObject");
                binding.Source = this.designer;
                propertygrid.SetBinding(UserControl.DataContextProperty, binding);
                propertygrid.BindingSource = this.BasaltToolBlock.Tags;
            }
            
            this.designer.Drop += Designer_Drop;
            this.ToolBoxView.ItemMouseDoubleClickEvent += ToolBoxView_ItemMouseDoubleClickEvent;
            // Asks the context for the system by component type and casts it. If the cast fails,
            // the outline view stays unbound.
            var outlineSystem = designer.Context.GetSystem<BasaltOutlineComponent>() as BasaltOutlineSystem;
            if (outlineSystem != null)
            {
                this.outlineView.ItemSource = outlineSystem.OutlineObjects;
                // Selecting a node in the outline selects the same object on the canvas.
                this.outlineView.SelectionChange = (obj) =>
                {
                    designer.SetSelection(obj, SelectionTypes.Select);
                };
            }

            // This name is also the default file name offered by the Save dialog.
            designer.RootObject.Name = "DesignerProject";
        }

        private void ToolBoxView_ItemMouseDoubleClickEvent(object sender, MouseButtonEventArgs e)
        {
            // Only senders whose DataContext is a ToolboxNode add a control; any other
            // double-click does nothing.
            FrameworkElement obj = sender as FrameworkElement;
            if (obj != null)
            {                
                ToolboxNode data = obj.DataContext as ToolboxNode;
                if (data != null)
                {
                    this.AddControl(data.Type);
                }
            }
        }

        private void Designer_Drop(object sender, DragEventArgs e)
        {
            VisualDesignerControl designer = sender as VisualDesignerControl;
            if(designer != null)
            {
                // The drop point is taken relative to the designer, so the new control lands where
                // the mouse was released.
                Point pos = e.GetPosition(designer);
                var node = e.Data.GetData(typeof(ToolboxNode)) as ToolboxNode;
                if (node != null)
                {
                    this.AddControl(node.Type,pos);
                }
            }
        }

        /// <summary>
        /// Places a new model of the given type at (20, 20). Activator needs a public parameterless
        /// constructor. Types that are not BasaltVisualModel are skipped, and only the enter and
        /// leave entries get logged.
        /// </summary>
        private void AddControl(Type type)
        {
            Log.LogEventEnter("", nameof(AddControl));

            if (Activator.CreateInstance(type) is BasaltVisualModel visualModel)
            {
                if (visualModel is ButtonVisualModel buttonModel)
                {
                    // The handler stores only the name "RunTask". At preview time
                    // ResolveDispatcher turns that name into RunTaskDispatcher.
                    var eventHandler = new EventHandlerBinding(
                        nameof(Button.Click),
                        "RunTask"
                    );
                    buttonModel.ToolBlockName = this.BasaltToolBlock?.Name;
                    buttonModel.AddEventHandler(eventHandler);
                    // Binds the button's IsEnabled one way to "<block name>.RunCompleted". For a
                    // block named Block1 that is "Block1.RunCompleted"; with no block,
                    // concatenating null gives ".RunCompleted".
                    buttonModel.AddPropertyBinding(new PropertyBinding(
                        this.BasaltToolBlock?.Name + ".RunCompleted",
                        "IsEnabled",
                        PropertyBindingMode.OneWay,
                        typeof(VisionImage)
                    ));
                    this.designer.AddVisualObject(new VisualObject(this.designer.Context,
                        buttonModel,
                        new Point(20, 20)), SelectionTypes.FullSelect);
                }
                else if (visualModel is ShowToolWindowButtonVisualModel buttonModel1)
                {

                    var eventHandler = new EventHandlerBinding(
                        nameof(Button.Click),
                        "ShowToolWindow"
                    );
                    buttonModel1.AddEventHandler(eventHandler);
                    // The width of 150 set below leaves room for this default caption.
                    buttonModel1.Text = "ShowToolWindowButton";

                    buttonModel1.Width=150;
                    var viusal = new VisualObject(this.designer.Context,
                        buttonModel1,
                        new Point(20, 20));
                    // Tags the created WPF element with the same name as the handler the button
                    // gets.
                    viusal.GetComponent<VisualComponent>().Element.Tag = "ShowToolWindow";
                    this.designer.AddVisualObject(viusal, SelectionTypes.FullSelect);
                }
                else
                {
                    // Any other model is added unchanged, and FullSelect makes it the current
                    // selection.
                    this.designer.AddVisualObject(new VisualObject(this.designer.Context,
                        visualModel,
                        new Point(20, 20)), SelectionTypes.FullSelect);
                }
                Log.LogShow($"AddVisualObject: Type is {type}", LogLevel.Info, false, false);
                
            }

            Log.LogEventLeave("", nameof(AddControl));
        }

        /// <summary>
        /// Does the same as AddControl(Type), but places the control at the given point instead of
        /// (20, 20), and the log entry includes the position.
        /// </summary>
        private void AddControl(Type type, Point position)
        {
            Log.LogEventEnter("", nameof(AddControl));

            if (Activator.CreateInstance(type) is BasaltVisualModel visualModel)
            {
                if (visualModel is ButtonVisualModel buttonModel)
                {
                    var eventHandler = new EventHandlerBinding(
                        nameof(Button.Click),
                        "RunTask"
                    );
                    buttonModel.ToolBlockName = this.BasaltToolBlock?.Name;
                    buttonModel.AddEventHandler(eventHandler);
                    buttonModel.AddPropertyBinding(new PropertyBinding(
                        this.BasaltToolBlock?.Name + ".RunCompleted",
                        "IsEnabled",
                        PropertyBindingMode.OneWay,
                        typeof(VisionImage)
                    ));
                    this.designer.AddVisualObject(new VisualObject(this.designer.Context,
                        buttonModel,
                        position), SelectionTypes.FullSelect);
                }
                else if (visualModel is ShowToolWindowButtonVisualModel buttonModel1)
                {

                    var eventHandler = new EventHandlerBinding(
                        nameof(Button.Click),
                        "ShowToolWindow"
                    );
                    buttonModel1.AddEventHandler(eventHandler);
                    buttonModel1.Width = 150;
                    buttonModel1.Text = "ShowToolWindowButton";
                    var viusal = new VisualObject(this.designer.Context,
                        buttonModel1,
                        position);
                    // Set after the VisualObject is built, because the element exists only through
                    // its VisualComponent.
                    viusal.GetComponent<VisualComponent>().Element.Tag = "ShowToolWindow";
             
                    this.designer.AddVisualObject(viusal, SelectionTypes.FullSelect);

                }
                else
                {
                    this.designer.AddVisualObject(new VisualObject(this.designer.Context,
                        visualModel,
                        position), SelectionTypes.FullSelect);
                }
                
                Log.LogShow($"AddVisualObject: Type is {type},Position is {position}", LogLevel.Info, false, false);
            }

            Log.LogEventLeave("", nameof(AddControl));
        }

        /// <summary>
        /// Maps the handler names stored on models to dispatchers, using an exact case-sensitive
        /// match. "ContinueRunTask" is resolvable here, although AddControl never assigns it.
        /// Unknown names return null.
        /// </summary>
        public IEventDispatcher ResolveDispatcher(string name)
        {
            if (name == "RunTask")
            {
                return this.RunTaskDispatcher;
            }
            else if (name == "ShowToolWindow")
            {
                return this.ShowToolWindowDispatcher;
            }
            else if (name == "ContinueRunTask")
            {
                return this.ContinueRunTaskDispatcher;
            }
            else
            {
                return null;
            }
        }

        public IPropertyExpression ResolveExpression(string name)
        {
            // Without a tool block there are no properties to resolve, so every expression returns
            // null.
            if (this.BasaltToolBlock == null)
                return null;
            // Scans the entries in order and returns the value of the first one whose key equals
            // the name.
            var varItem = this.BasaltToolBlock.PropertyDict.FirstOrDefault(x => x.Key == name);
            return varItem.Value;
        }

        private void OnClick_Delete(object sender, RoutedEventArgs e)
        {
            Log.LogEventEnter("", nameof(OnClick_Delete));
            // The selection is read again after each Destroy, so the loop keeps going until the
            // designer reports nothing selected.
            while (this.designer.SelectedObjects.Count() > 0)
            {
                VisualObject.Destroy(this.designer.SelectedObjects.FirstOrDefault());
            }
            Log.LogEventLeave("", nameof(OnClick_Delete));
        }

        private void OnClick_Priview(object sender, RoutedEventArgs e)
        {
            Log.LogEventEnter("", nameof(OnClick_Priview));

            var window = this.PreviewPage("Preview");
            // Making the host window the owner keeps the preview above it.
            window.Owner = Window.GetWindow(this);
            window.Show();

            Log.LogEventLeave("", nameof(OnClick_Priview));

        }

        private void OnClick_Save(object sender, RoutedEventArgs e)
        {
            Log.LogEventEnter("", nameof(OnClick_Save));

            // The dialog appears only when there is no path yet. If it is cancelled the path stays
            // empty, and the check below returns before saving.
            if (string.IsNullOrEmpty(this.ProjectFilePath))
            {
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Title = "选择保存位置";
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                saveFileDialog.Filter = "Vision++设计文件| *.visiondesign";
                saveFileDialog.FileName = designer?.RootObject?.Name;
                bool? isOk = saveFileDialog.ShowDialog();
                if (isOk == true)
                {
                    this.ProjectFilePath = saveFileDialog.FileName;
                }
            }
            if (string.IsNullOrEmpty(this.ProjectFilePath) ||
                this.designer == null ||
                this.designer.RootObject == null)
            {
                return;
            }

            // Only the models of the root's direct children are written, as a List.
            // LoadDesignerFile casts the result back to List<IVisualModel> and rebuilds each
            // object from the model's X, Y, Width and Height.
            BasaltSerializer.SaveObjectToFile(this.designer.RootObject.Children.Select(i => i.Model).ToList(), this.ProjectFilePath);

            Log.LogEventLeave("", nameof(OnClick_Save));

        }

        private void OnClick_Load(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Title = "打开文件";
            openFileDialog.Multiselect = false;
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            openFileDialog.Filter = "Vision++设计文件| *.visiondesign";
            // Cancelling returns before ProjectFilePath changes. A chosen file replaces it, so
            // later saves overwrite that file.
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }
            this.ProjectFilePath = openFileDialog.FileName;
            if (string.IsNullOrEmpty(this.ProjectFilePath))
            {
                return;
            }

            LoadDesignerFile(this.ProjectFilePath);
        }

        private void OnClick_SaveProject(object sender, RoutedEventArgs e)
        {
            if (this.BasaltToolBlock != null)
            {
                if(this.BasaltToolBlock.SaveProject())
                {
                    // Set only when SaveProject reports success, and never cleared in this class.
                    // One successful save is enough for the closing callback to get true.
                    this._updateProjectFlag = true;
                }
            }
            
        }

        /// <summary>
        /// Empties the canvas first by destroying the root's first child until none are left, then
        /// deserializes. If deserialization returns null it returns false, and the canvas has
        /// already been cleared.
        /// </summary>
        public bool LoadDesignerFile(string path)
        {
            Log.LogEventEnter("", nameof(LoadDesignerFile));
            while (this.designer.RootObject != null && this.designer.RootObject.Children != null && this.designer.RootObject.Children.Count > 0)
            {
                VisualObject.Destroy(this.designer.RootObject.Children[0]);
            }
            List<IVisualModel> objs = (List<IVisualModel>)BasaltSerializer.LoadObjectFromFile(path);
            if (objs != null)
            {
                foreach (var item in objs)
                {
                    // Entries that are not BasaltVisualModel are skipped without being reported.
                    BasaltVisualModel model = item as BasaltVisualModel;
                    if (model != null)
                    {
                        this.designer.AddVisualObject(
                            new VisualObject(
                                this.designer.Context,
                                model,
                                new Point(model.X, model.Y),
                                new Size(model.Width, model.Height)
                            )
                        );
                    }
                }

                Log.LogEventLeave("", nameof(LoadDesignerFile));
                return true;
            }

            Log.LogEventLeave("", nameof(LoadDesignerFile));
            return false;
        }

        /// <summary>
        /// Builds a live HMI from the current canvas and places it in a new window sized from the
        /// maximized primary screen through ScreenArea. The built control calls back into this
        /// class to resolve expressions and dispatchers.
        /// </summary>
        public Window PreviewPage(string? title=null)
        {
            var builder = new BasaltWPFBuilder();
            this.designer.BuildHMI(builder);
            VisionControl visionControl = builder.VisionControl;
            Window window = new Window();
            if (!string.IsNullOrEmpty(title))
            {
                window.Title = title;
            }
            window.Content = visionControl;
            // Without these two resolvers, bindings and button clicks in the preview would have
            // nothing to resolve against.
            visionControl.ExpressionResolver = this;
            visionControl.EventDispatcherResolver = this;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ScreenArea screenArea = new ScreenArea();
            screenArea.Scale(new DoubleRect(SystemParameters.MaximizedPrimaryScreenWidth, SystemParameters.MaximizedPrimaryScreenHeight));
            window.Height = screenArea.RealHeight;
            window.Width = screenArea.RealWidth;
            window.MaxHeight = screenArea.MaxHeight;
            window.MaxWidth = screenArea.MaxWidth;
            // Closing the preview stops continuous runs and releases cameras through
            // PreivePage_Closed.
            window.Closed += PreivePage_Closed;
            // Tool windows opened from a ShowToolWindow button are parented to this preview
            // window.
            this.ShowToolWindowDispatcher.ParentWindow = window;
            return window;
        }

        /// <summary>
        /// Returns the built control itself, for embedding in a host instead of a window of its
        /// own. A call with no arguments binds to this overload, not to the one with an optional
        /// title.
        /// </summary>
        public UserControl PreviewPage()
        {
            var builder = new BasaltWPFBuilder();
            this.designer.BuildHMI(builder);
            VisionControl visionControl = builder.VisionControl;
            visionControl.ExpressionResolver = this;
            visionControl.EventDispatcherResolver = this;
            // The hosting window is known only once the control is loaded, so the Closed hook is
            // attached then. Each Loaded event attaches one more handler.
            visionControl.Loaded+=(s,e)=>{
                Window.GetWindow(visionControl).Closed += PreivePage_Closed;
            };
            return visionControl;
        }

        private void PreivePage_Closed(object? sender, EventArgs e)
        {
            // The continuous run is stopped before the cameras are closed.
            this.BasaltToolBlock?.StopContinueRun();
            OnClosing();
        }
    }
}
