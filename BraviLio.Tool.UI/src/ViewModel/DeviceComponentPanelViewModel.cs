/*
 * Builds the device panel's view model for a camera source tool. It records the tool, its view
 * model and its view, creates a trigger sub-model bound to the same tool, and seeds trigger
 * visibility and the trigger option from the camera and the tool configuration.
 */
using BraviLio.Tool.UI.View;

namespace BraviLio.Tool.UI.ViewModel;

public class DeviceComponentPanelViewModel : BaseCameraComponentPanelViewModel
{
    public CameraTriggerControlViewModel TriggerModel { get; set; }

    public bool TriggerVisible
    {
        get => GetProperty<bool>();
        set => SetProperty<bool>(value);
    }

    public bool SoftTriggerSingleBtnEnable
    {
        get => GetProperty<bool>();
        set => SetProperty<bool>(value);
    }

    public DeviceComponentPanelViewModel(CameraSourceTool tool, CameraSourceToolViewModel viewModel,
        CameraSourceToolControl viewControl) : base(tool, viewModel, viewControl)
    {
        CameraTool = tool;
        CameraViewModel = viewModel;
        CameraViewControl = viewControl;
        TriggerModel = new()
        {
            CameraTool = tool
        };

        // Falls back to false when the tool or its camera is null.
        TriggerVisible = _cameraTool?.CameraContext.Camera?.baseInfo.TriggerVisible ?? false;
        TriggerModel.TriggerOption = _cameraTool.ConfigureInfo.TriggerOption;
        SoftTriggerSingleBtnEnable = false; //代码初始化时，不可以触发一次。软触发模式，如果要触发只能从界面点击start continued
    }
}
