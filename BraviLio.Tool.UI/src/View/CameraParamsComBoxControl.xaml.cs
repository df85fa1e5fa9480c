/*
 * A WPF control that shows a camera feature's name above a combo box of that feature's choices,
 * and reports the chosen value through an event. Assigning ViewModel sets the label and, when the
 * data context changes, binds the combo box to the view model. The selection handler reads
 * RealValue from the view model rather than from the selected item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraParamsComBoxControl.xaml 的交互逻辑
    /// </summary>
    public partial class CameraParamsComBoxControl : UserControl
    {
        private CameraParamsComBoxViewModel _viewModel;
        public CameraParamsComBoxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                TxtSectionName.Text = _viewModel?.FeatureInfo?.Name;
                // Assigning the same view model again refreshes the label but skips rebinding.
                if (!ReferenceEquals(this.DataContext, _viewModel))
                {
                    this.DataContext = _viewModel;
                    initBinding();
                }
            }
        }
        void initBinding()
        {
            ComBox.ItemsSource = _viewModel?.ComBoxList;
            ComBox.DisplayMemberPath = "ShowValue";
            ComBox.SelectedValuePath = "RealValue";
            // nameof yields "Index", resolved against DataContext, so SelectedIndex stays bound to
            // the view model's Index.
            ComBox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, nameof(_viewModel.Index));
          
        }
        public CameraParamsComBoxControl()
        {

            InitializeComponent();
       

        }


        
        public event EventHandler<uint> EnumValueChangedEventHandler;

        private void ComBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EnumValueChangedEventHandler != null && e.RemovedItems != null)
            {
                if (_viewModel?.RealValue is not null && _viewModel.RealValue is uint)
                {
                    // The sender is the view model's FeatureInfo, not this control, and the event
                    // fires only when RealValue is a uint.
                    EnumValueChangedEventHandler?.Invoke(_viewModel?.FeatureInfo, (uint)_viewModel?.RealValue);
                }
            }
        }
    }
}
