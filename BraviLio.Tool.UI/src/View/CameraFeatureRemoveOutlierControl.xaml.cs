/*
 * Builds the outlier-removal panel. Assigning a view model creates one slider model for the spk
 * size, seeded from the camera tool's stored RemoveOutlier_Data with a range of 10 to 3000. Each
 * integer the slider reports is written back to the view model's SpkSize.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraFeatureRemoveOutlierControl.xaml 的互動邏輯
    /// </summary>
    public partial class CameraFeatureRemoveOutlierControl : UserControl
    {
        CameraFeatureRemoveOutlierViewModel _viewModel;

        public event EventHandler<RemoveOutlierData> ValueChangedEventHandler;

        public CameraFeatureRemoveOutlierViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                DataContext = _viewModel;

                // The name "spk Size" is also the key the change handler checks, so the two
                // literals must match or slider changes are dropped.
                FeatureInfo featureInfos = new FeatureInfo()
                {
                    Name = "spk Size",
                    FeatureType = CameraFeatureType.FLOAT | CameraFeatureType.DEVICE,
                    Curvalue = _viewModel.CameraTool.ConfigureInfo.RemoveOutlier_Data.SpkSize,
                    Min = 10,
                    Max = 3000
                };
                CameraSliderViewModel FeatureModelm = new CameraSliderViewModel();
                FeatureModelm.FeatureInfo = featureInfos;
                SpkSizeControl.ViewModel = FeatureModelm;

                FeatureModelm.IntValueChangedEventHandler += SizeValueChangedEventHandler;
            }
        }
      
        /// <summary>
        /// Ignores senders that are not slider models, that lack FeatureInfo, or that carry a
        /// different name.
        /// </summary>
        private void SizeValueChangedEventHandler(object sender, int value)
        {
            var ui = sender as CameraSliderViewModel;
            if (ui != null && ui.FeatureInfo != null)
            {
                if (ui.FeatureInfo.Name == "spk Size")
                {
                    _viewModel.SpkSize = value;
                }
            }
        }

        public CameraFeatureRemoveOutlierControl()
        {
            InitializeComponent();
        }

        private bool isValid(uint v)
        {
            return (v < 0) ? false : true;
        }
    }
}
