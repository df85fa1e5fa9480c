/*
 * Builds the fill-hole settings panel. Assigning a view model creates two slider models seeded
 * from the camera tool's stored FillHole_Data and hands them to the KSize and HSize slider
 * controls. Their integer changes are routed back into the view model. Both sliders share one
 * handler, which tells them apart by the FeatureInfo name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraFeatureFillHoleControl.xaml 的互動邏輯
    /// </summary>
    public partial class CameraFeatureFillHoleControl : UserControl
    {
        CameraFeatureFillHoleViewModel _viewModel;

        public event EventHandler<FillHoleData> ValueChangedEventHandler;

        public CameraFeatureFillHoleViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // DataContext is set before the sliders are built. Value is then dereferenced
                // through CameraTool.ConfigureInfo, so a null view model or a null link in that
                // chain throws here.
                DataContext = _viewModel;

                
                // The allowed k range is 1 to 200. The Name string is the key that
                // SizeValueChangedEventHandler matches on, so it must stay identical to the
                // literal there or k changes are dropped.
                FeatureInfo featureInfoKSize = new FeatureInfo()
                {
                    Name = "k Size",
                    FeatureType = CameraFeatureType.FLOAT | CameraFeatureType.DEVICE,
                    Curvalue =_viewModel.CameraTool.ConfigureInfo.FillHole_Data.KSize,
                    Min = 1,
                    Max=200
                };
                CameraSliderViewModel FeatureModelKSizem = new CameraSliderViewModel();
                FeatureModelKSizem.FeatureInfo = featureInfoKSize;
                KSizeControl.ViewModel = FeatureModelKSizem;

                // The h range is 3 to 30000, and "h Size" is likewise the handler's key for this
                // slider.
                FeatureInfo featureInfoHSize = new FeatureInfo()
                {
                    Name = "h Size",
                    FeatureType = CameraFeatureType.FLOAT | CameraFeatureType.DEVICE,
                    Curvalue = _viewModel.CameraTool.ConfigureInfo.FillHole_Data.HSize,
                    Min = 3,
                    Max=30000
                };
                CameraSliderViewModel FeatureModelhSizem = new CameraSliderViewModel();
                FeatureModelhSizem.FeatureInfo = featureInfoHSize;
                HSizeControl.ViewModel = FeatureModelhSizem;

                FeatureModelKSizem.IntValueChangedEventHandler+=SizeValueChangedEventHandler;
                FeatureModelhSizem.IntValueChangedEventHandler += SizeValueChangedEventHandler;
            }
        }

        /// <summary>
        /// Dispatches by sender: a change from the "k Size" slider sets KSize, and one from "h
        /// Size" sets HSize. Any other sender, or a slider model without FeatureInfo, is ignored.
        /// </summary>
        private void SizeValueChangedEventHandler(object sender, int value)
        {
            
            var ui = sender as CameraSliderViewModel;
            if (ui != null && ui.FeatureInfo != null)
            {
                if (ui.FeatureInfo.Name == "k Size")
                {
                    _viewModel.KSize = value;
                }
                else if (ui.FeatureInfo.Name == "h Size")
                {
                    _viewModel.HSize = value;
                }
            }
        }

        public CameraFeatureFillHoleControl()
        {
            InitializeComponent();
        }

        private bool isValid(uint v)
        {
            return (v < 0 ) ? false : true;
        }
    }
}
