/*
 * Edits the region a camera uses for auto exposure. X, Y, W and H are only stored in the tool's
 * ConfigureInfo.AECROI_Data, and SetRoi sends them to the camera when enabled. Toggling Enabled
 * shows or hides the rectangle editor on the preview control, if one is attached. It then sends
 * either the stored region or a disabled region covering the whole color image. PreviewerControl
 * is assigned after construction, so the constructor's Enabled assignment skips the preview step.
 */
using System;
using System.Windows.Input;

namespace BraviLio.Tool.UI.ViewModel
{
    using BraviLio.Camera;
    using BraviLio.Common.WPF.Core;
    using BraviLio.Core;
    using BraviLio.Tool.UI.Components;
    using BraviLio.Tool.UI.View;

    public class CameraFeatureROIViewModel : FeatureViewModel
    {
        public RoutedCommand AddCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public RoutedCommand SubCommand
        {
            get => GetProperty<RoutedCommand>();
            set
            {
                SetProperty(value);
            }
        }
        public bool Enabled
        {
            get => GetProperty<bool>();
            set
            {
                if (PreviewerControl != null && PreviewerControl.RectControl != null)
                {
                    if (PreviewerControl.Editor != null)
                    {
                        // If the editor has no image yet, the setter returns before anything is
                        // stored: the configuration, the camera and the property all keep their
                        // old values.
                        if (PreviewerControl.Editor.ImageWidth == 0 || PreviewerControl.Editor.ImageHeight == 0) return;
                        
                        // The rectangle is hidden when disabled, and the editor accepts mouse
                        // input only while the rectangle is visible.
                        PreviewerControl.RectControl.Hidden = (bool)!value;
                        PreviewerControl.Editor!.IsHitTestVisible = !(bool)PreviewerControl.RectControl.Hidden;
                    }
                    if (value)
                    {
                        // When enabling, the view is reset and the editor redrawn so the rectangle
                        // appears.
                        PreviewerControl.ResetView();
                        PreviewerControl.Editor?.ReDraw();
                    }
                    
                }

                CameraTool.ConfigureInfo.AECROI_Data.Enable = value;
                
                if (value)
                {
                    CameraTool.CameraContext.Camera.SetAECRoi(CameraTool.ConfigureInfo.AECROI_Data);
                }
                else
                {
                    
                    // When disabling, the camera gets a disabled region spanning the full color
                    // image. For example, a 1280 by 720 image gives (false, 0, 0, 1280, 720). A
                    // zero size sends nothing.
                    Size2i sz = CameraTool.CameraContext.Camera.GetImageSize_Compent((UInt32)En_DEVICE_COMPONENT.COLOR);
                    if (sz.Width != 0 && sz.Height != 0)
                    {
                        CameraTool.CameraContext.Camera.SetAECRoi(new AEC_ROI_Data(value, 0,0,(UInt32)sz.Width,(UInt32)sz.Height));
                    }
                }
                
                SetProperty(value);
            }
        }
        public UInt32 X
        {
            get => GetProperty<UInt32>();
            set
            {
                // Region edits change only the stored configuration; they reach the camera through
                // SetRoi or by enabling.
                CameraTool.ConfigureInfo.AECROI_Data.X = value;

                SetProperty(value);
            }
        }
        public UInt32 Y
        {
            get => GetProperty<UInt32>();
            set
            {
                CameraTool.ConfigureInfo.AECROI_Data.Y = value;

                SetProperty(value);
            }
        }
        public UInt32 W
        {
            get => GetProperty<UInt32>();
            set
            {
                CameraTool.ConfigureInfo.AECROI_Data.W = value;

                SetProperty( value);
            }
        }
        public UInt32 H
        {
            get => GetProperty<UInt32>();
            set
            {
                CameraTool.ConfigureInfo.AECROI_Data.H = value;

                SetProperty(value);
            }
        }

        public CameraComponentPreviewControl PreviewerControl { get; set; }
        public CameraFeatureROIViewModel(CameraSourceTool camTool)
        {
            CameraTool = camTool;

            // Enabled is loaded before the region values, so enabling here sends whatever region
            // the configuration already holds.
            Enabled = CameraTool.ConfigureInfo.AECROI_Data.Enable;

            X = CameraTool.ConfigureInfo.AECROI_Data.X;
            Y = CameraTool.ConfigureInfo.AECROI_Data.Y;
            W = CameraTool.ConfigureInfo.AECROI_Data.W;
            H = CameraTool.ConfigureInfo.AECROI_Data.H;

            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }
        public void SetRoi()
        {
            if (Enabled)
            {
                CameraTool.CameraContext.Camera.SetAECRoi(CameraTool.ConfigureInfo.AECROI_Data);
            }
        }
    }
}
