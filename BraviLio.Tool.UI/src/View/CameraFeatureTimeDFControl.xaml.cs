/*
 * Builds the time-domain filter panel. Assigning a view model creates a slider model for the frame
 * count, seeded from the camera tool's stored TimeDF_Data with a range of 2 to 10. Every integer
 * the slider reports is written back to the view model's FrameCount.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraFeatureTimeDFControl.xaml 的互動邏輯
    /// </summary>
    public partial class CameraFeatureTimeDFControl : UserControl
    {
        CameraFeatureTimeDFViewModel _viewModel;

        public event EventHandler<TimeDFData> ValueChangedEventHandler;

        public CameraFeatureTimeDFViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Value must not be null, since the slider's initial value is read through its
                // CameraTool.ConfigureInfo.
                DataContext = _viewModel;

                FeatureInfo featureInfo = new FeatureInfo()
                {
                    Name = "time-domain frame count",
                    FeatureType = CameraFeatureType.FLOAT | CameraFeatureType.DEVICE,
                    Curvalue = _viewModel.CameraTool.ConfigureInfo.TimeDF_Data.FrameCount,
                    Min = 2,
                    Max=10
                };
                CameraSliderViewModel FeatureModelm = new CameraSliderViewModel();
                FeatureModelm.FeatureInfo = featureInfo;
                FrameCountControl.ViewModel = FeatureModelm;
                FeatureModelm.IntValueChangedEventHandler += SizeValueChangedEventHandler;
            }
        }

        /// <summary>
        /// The feature name is not checked: any CameraSliderViewModel sender sets FrameCount. This
        /// is correct here because only the frame-count slider subscribes in this control.
        /// </summary>
        private void SizeValueChangedEventHandler(object sender, int value)
        {
            var ui = sender as CameraSliderViewModel;
            if (ui != null)
            {
                _viewModel.FrameCount = value;
            }
        }

        public CameraFeatureTimeDFControl()
        {
            InitializeComponent();
        }

        private bool isValid(uint v)
        {
            return (v < 0) ? false : true;
        }
    }
}
