/*
 * Backs one camera component's enable switch in the streaming panel. Setting ComponentEnabled
 * switches the device component and, on success, mirrors the choice into the tool configuration
 * and the matching preview model. ForceViewEnabled goes the other way: it pushes the stored
 * configuration into the switch while a flag keeps the device out of it. Auto-fetch is paused
 * around the device call.
 */
using System;
using BraviLio.Camera;
using BraviLio.Tool.UI.View;

namespace BraviLio.Tool.UI.ViewModel
{
    public class StreamingComponentPanelViewModel : BaseCameraComponentPanelViewModel
    {
        public CameraComponentPreviewControl Previewer { get; set; }

        /// <summary>
        /// While this is true, the ComponentEnabled setter only records the value; ForceViewEnabled
        /// raises it for exactly one assignment.
        /// </summary>
        private bool DeviceToView = false;

        public bool ComponentEnabled
        {
            get => GetProperty<bool>();
            set
            {

                    if (DeviceToView)
                    {

                        SetProperty<bool>(value);
                        return;
                    }

                    if (_cameraTool==null) return;
                    // Raw and undefined components cannot be turned off, so the switch is forced
                    // back to true whatever was asked.
                    if (ComponentID == En_DEVICE_COMPONENT.Raw ||
                        ComponentID == En_DEVICE_COMPONENT.UnDefine)
                    {
                        SetProperty<bool>(true);
                        return;
                    }

                    // The point-cloud entry updates the stored setting and the camera's
                    // point-cloud flag without pausing auto-fetch, and it always accepts the
                    // value.
                    if (ComponentID == En_DEVICE_COMPONENT.PCLPeekLeft)
                    {
                        _cameraTool.ConfigureInfo.PointCloudEnable = value;
                        _cameraTool?.CameraContext.Camera?.SetPointCloudEnable(value);
                        SetProperty<bool>(value);
                        return;

                    }
                    // Auto-fetch is stopped before the device switch and restarted below only if
                    // the camera is streaming, whether or not the switch succeeded.
                    CameraViewControl.StopAutoFetch();
                    // ret stays null when the camera is missing, and the check below treats that
                    // as a failure.
                    int? ret = _cameraTool?.CameraContext.Camera?.SwitchComponentsEnable((uint)ComponentID, value);


                System.Console.WriteLine($"ComponentEnabled Prop ret = {ret} value = {value}");
                if (
                    ret == (int)En_DEVICE_STATUS_TYPE.DEVICE_STATUS_OK &&
                    _cameraTool != null
                    )
                {
           
                    // Only DEVICE_STATUS_OK changes the bound value, so a refused switch leaves
                    // the checkbox in its old state.
                    SetProperty<bool>(value);

                    switch (ComponentID)
                    {
                        case En_DEVICE_COMPONENT.Depth:
                            // The chained assignment first stores the value in the configuration
                            // and then sets the same value on the preview model.
                            CameraViewModel.DepthModel.Enabled = _cameraTool.ConfigureInfo.DepthEnable = value;
                            break;

                        case En_DEVICE_COMPONENT.Color:
                            CameraViewModel.ColorModel.Enabled = _cameraTool.ConfigureInfo.ColorEnable = value;
                            break;

                        case En_DEVICE_COMPONENT.IR_Left:
                            CameraViewModel.IRLeftModel.Enabled = _cameraTool.ConfigureInfo.IRLeftEnable = value;
                            break;

                        case En_DEVICE_COMPONENT.IR_Right:
                            CameraViewModel.IRRightModel.Enabled = _cameraTool.ConfigureInfo.IRRightEnable = value;
                            break;
                    }
                    //UI 更新
                    if (_cameraTool?.CameraContext.CurrentState == EnCameraState.Streaming)
                    {
                        CameraViewControl.StartAutoFetch();
                    }


                    // The 2D preview layout is rebuilt after every successful change, even when
                    // the camera is not streaming.
                    CameraViewModel.UpdatePreviewLayout_2D();
                }
                else if (_cameraTool?.CameraContext.CurrentState == EnCameraState.Streaming)
                {
                    CameraViewControl.StartAutoFetch();
                }
            }
        }
        /// <summary>
        /// Copies the stored enable flag for this component into ComponentEnabled without
        /// contacting the device; a component not listed in the switch keeps the initial false.
        /// </summary>
        public void ForceViewEnabled()
        {
            bool? isEnable = false;
            switch (ComponentID)
            {
                case En_DEVICE_COMPONENT.Depth:
                    isEnable = _cameraTool?.ConfigureInfo.DepthEnable;
                    break;

                case En_DEVICE_COMPONENT.Color:
                    isEnable = _cameraTool?.ConfigureInfo.ColorEnable;
                    break;

                case En_DEVICE_COMPONENT.IR_Left:
                    isEnable = _cameraTool?.ConfigureInfo.IRLeftEnable;
                    break;

                case En_DEVICE_COMPONENT.IR_Right:
                    isEnable = _cameraTool?.ConfigureInfo.IRRightEnable;
                    break;

                case En_DEVICE_COMPONENT.Raw:
                case En_DEVICE_COMPONENT.UnDefine:
                    isEnable = true;
                    break;
                case En_DEVICE_COMPONENT.PCLPeekHigherLeft:
                    isEnable = _cameraTool?.ConfigureInfo.PointCloudEnable;
                    break;
            }
            System.Console.WriteLine($"ForceViewEnabled()  isEnable = {isEnable} CompId = {ComponentID}");
            // The flag is set just before the assignment and cleared just after it, so that only
            // this one write skips the device call.
            DeviceToView = true;
            ComponentEnabled = isEnable.Value;
            DeviceToView = false;
        }

        public StreamingComponentPanelViewModel(CameraSourceTool tool, CameraSourceToolViewModel viewModel,
            CameraSourceToolControl viewControl)
            : base(tool, viewModel, viewControl)
        {
            CameraTool = tool;
            CameraViewModel = viewModel;
            CameraViewControl = viewControl;
        }
    }
}
