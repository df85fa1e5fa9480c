/*
 * Hosts a check box bound to an assigned view model and reports its state through an event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraCheckBoxControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraCheckBoxControl : UserControl
    {


        private CameraCheckBoxViewModel _viewModel;
        public CameraCheckBoxViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                // Setting the view model also makes it the data context, so XAML bindings follow
                // each new assignment.
                this.DataContext = _viewModel;
            }
        }

        public event EventHandler<bool> ValueChangedEventHandler;
        public CameraCheckBoxControl()
        {
            InitializeComponent();
        }

        private void ChBox_Checked(object sender, RoutedEventArgs e)
        {
            // The sender is the view model's feature info, or null when no view model is set.
            if(ValueChangedEventHandler != null) this.ValueChangedEventHandler(this.ViewModel?.FeatureInfo, this.ChBox.IsChecked.Value);
        }
    }
}
