/*
 * Builds and drives a WPF panel of camera parameter editors. RefreshComponentsFeatures stacks one
 * section per enabled camera component, and each section calls back into CreateFeatures to fill
 * itself with a combo box, slider, check box or specialised editor per feature. Each editor's
 * change event lands in a typed handler here, which writes the value to the camera through
 * CameraTool and, on an error status, puts the previous value back. ComponentFeaturesDictionary is
 * the shared state: ClearAllFeatures resets it, it gets an empty list per component as each
 * section is placed, CreateFeatures fills it, and the bulk refresh methods walk it later.
 * RefreshComponentsFeatures reads CameraTool, CameraControl, CameraViewModel and ViewModel, so all
 * four have to be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraviLio.Camera;
using BraviLio.Core;
using BraviLio.Tool;
using BraviLio.Tool.UI.ViewModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BraviLio.Tool.UI.View;
using System.Threading.Tasks;
using System.Diagnostics.Eventing.Reader;
using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Tool.UI.View
{
	/// <summary>
	/// Interaction logic for CameraParamsPanelControl.xaml
	/// </summary>
	public partial class CameraParamsPanelControl : UserControl
	{
		/// <summary>
		/// Camera tool whose CameraContext.Camera receives the camera writes made by the handlers
		/// below, and whose ConfigureInfo supplies each component's feature list and stored ROI and
		/// depth settings.
		/// </summary>
		private CameraSourceTool _cameraTool;
		private CameraParamsPanelViewModel _viewModel;
		public CameraSourceTool CameraTool
		{ 
			get=>_cameraTool; 
			set
			{
				_cameraTool = value;
			}
		}
		/// <summary>
		/// Both are passed on to every section's view model. CameraControl also supplies the depth,
		/// color and IR previewers that sections and the ROI editor attach to.
		/// </summary>
		public CameraSourceToolViewModel CameraViewModel { get; set; } 
		public CameraSourceToolControl CameraControl { get; set; }
		/// <summary>
		/// Setting the view model also makes it the DataContext, so XAML bindings on this control
		/// follow it. RefreshComponentsFeatures later stores the device section's view model on it
		/// and reads its Visible flags to decide which sections to build.
		/// </summary>
		public CameraParamsPanelViewModel ViewModel
		{
			get => _viewModel;
			set
			{
				_viewModel= value;
				DataContext = _viewModel;
			}
		}
		/// <summary>
		/// Maps a component ID to the feature view models created for that component's section, in
		/// creation order. A key must exist before CreateFeatures runs for that component, because
		/// CreateFeatures indexes the entry directly and appends to its list.
		/// </summary>
		public Dictionary<En_DEVICE_COMPONENT, List<FeatureViewModel>> ComponentFeaturesDictionary { get; set; }
        public CameraParamsPanelControl()
        {
            InitializeComponent();
            ComponentFeaturesDictionary = new Dictionary<En_DEVICE_COMPONENT, List<FeatureViewModel>>();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself from Loaded, so it runs at most once for each time it is
            // subscribed.
            Loaded -= OnLoaded;
        }
        
        /// <summary>
        /// IntValue发生变化时的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private async void IntValueChangedEventHandler(object sender, int value)
        {
            // Only slider view models are handled; any other sender is ignored without a camera
            // write.
            var model = sender as CameraSliderViewModel;
            if (model != null)
            {
                if (model.FeatureInfo != null)
                {
                    // Captured before the write so that a rejected value can be rolled back.
                    var lastVal = model.FeatureInfo.Curvalue;
                    // The camera call runs on a thread pool thread so the caller is not blocked;
                    // after the await, execution resumes on the captured context, which is the UI
                    // thread when the event is raised from the UI. If CameraTool, its context or
                    // the camera is null, ret is null, which never equals the success code, so the
                    // value is reverted.
                    var ret = await Task.Run(() => { return CameraTool?.CameraContext?.Camera?.SetInt(model.FeatureInfo.ComponentID, model.FeatureInfo.FeatureID, value); });
                    if (ret == (int)En_CAMERA_STATUS.CAM_ERR_SUCCESS)
                    {
						model.FeatureInfo.Curvalue = value;
					}
					else
						//设置失败，恢复原先状态
					{						
                        // On failure both the stored current value and the slider go back to
                        // lastVal. IgnoreValueChanged is set before Value is written so that the
                        // flag is already in effect when the Value setter runs.
                        model.FeatureInfo.Curvalue = lastVal;
                        model.IgnoreValueChanged = true;
                        model.Value = lastVal;

                    }
                }
            }
        }

        /// <summary>
        /// FloatValue发生变化时的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private async void FloatValueChangedEventHandler(object sender, float value)
        {
            var model = sender as CameraSliderViewModel;
            if (model != null)
            {
                if (model.FeatureInfo != null)
                {
                    var lastVal = model.FeatureInfo.Curvalue;
                    // Unlike the int path, this write runs synchronously, so the calling thread
                    // waits for the camera to answer. A null tool, context or camera again yields
                    // null and takes the revert branch.
                    var ret = CameraTool?.CameraContext?.Camera?.SetFloat(model.FeatureInfo.ComponentID, model.FeatureInfo.FeatureID, value);
                    if (ret == (int)En_CAMERA_STATUS.CAM_ERR_SUCCESS)
                    {
                        model.FeatureInfo.Curvalue = value;
                    }
                    else//设置失败，恢复原先状态
                    {
                        model.FeatureInfo.Curvalue = lastVal;
                        model.IgnoreValueChanged = true;
                        model.Value = lastVal;
                    }
                }
            }
        }
        /// <summary>
        /// 自定义Bool类型参数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="value"></param>
        private void setCustomFeatureBool(FeatureInfo info, bool value)
        {
            // Features routed here have no generic SetBool path; each known ID maps to a dedicated
            // camera call. The return value of those calls is not inspected and Curvalue is not
            // updated; unknown IDs reach default and do nothing.
            switch (info.FeatureID)
            {
                case (uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_COLOR_ISP_ENABLE:
                    {
                        CameraTool?.CameraContext?.Camera?.SetColorISPEnabled(value);
                    }
                    break;
                case (uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_UNDISTORT_ENABLE:
                    {
                        CameraTool?.CameraContext?.Camera?.SetUndistortEnabled(value);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// BoolValue发生变化时的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private async void BoolValueChangedEventHandler(object sender, bool value)
        {                
                // Bool changes come from the check box control with the FeatureInfo itself as
                // sender, not a view model.
                if (sender is FeatureInfo)
                {
                    var info = sender as FeatureInfo;
                    // IDs above COMPONENT5300_BASE go to setCustomFeatureBool and everything else
                    // goes through SetBool. The uint difference is cast to int, so an ID below the
                    // base wraps to a negative number: base minus 5 gives 0xFFFFFFFB, read as -5,
                    // and takes the SetBool path, while base plus 1 gives 1 and takes the custom
                    // path.
                    if (info != null)
                    {
                    //自定义Bool类型参数
                        if((int)(info.FeatureID - (uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_BASE) >= 1)
                           setCustomFeatureBool(info, value);
                    else
                    {
                        var lastValue = info.Curvalue;
                        var ret = CameraTool?.CameraContext?.Camera?.SetBool(info.ComponentID, info.FeatureID, value);
                        if (ret == (int)En_CAMERA_STATUS.CAM_ERR_SUCCESS)
                        {
                            // The bool is stored as 1 or 0 in the numeric Curvalue;
                            // RefreshAllFeaturesLifeCycle turns it back with Convert.ToBoolean,
                            // where any non-zero value reads as true.
                            info.Curvalue = Convert.ToSingle(value);
                        }
                        else
                        {
                            // Only the FeatureInfo value is restored on failure.
                            info.Curvalue = lastValue;
                        }
                    }
                   
                }
                }
        }
        /// <summary>
        /// EnumValue发生变化时的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        private async void EnumValueChangedEventHandler(object sender, uint value)
        {
            if (sender is FeatureInfo)
            {
                var info=sender as FeatureInfo;
                if (info != null)
                {
					// Enum features keep their current value in CurUInt rather than Curvalue, so
					// that is the field saved here and restored on failure.
					uint lastValue = info.CurUInt;
					// Same off-thread write and null-as-failure rule as the int handler.
					var ret = await Task.Run(() => { return CameraTool?.CameraContext?.Camera?.SetEnum(info.ComponentID, info.FeatureID, value); });
					if (ret == (int)En_CAMERA_STATUS.CAM_ERR_SUCCESS)
					{
						info.CurUInt = value;
						if (info.ComponentID == (uint)En_DEVICE_COMPONENT.COMPONENT_DEPTH && info.FeatureID == (uint)En_DEVICE_COMPONENT_65_Features.DEPTH_DATA)
						{
							//此处由于底层那部分并未更新ImageMode_Depth 的值 临时解决方案：
							//到这层通过ui设置时候在这里也设置一遍tool层的ImageMode_Depth
							this._cameraTool.ConfigureInfo.ImageMode_Depth = value;
						}
					}
					else
					{
						//设置失败，恢复原先状态
						info.CurUInt = lastValue;
					}
				}
            }
        }
        /// <summary>
        /// 向量uint转换位byte
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        private void ToByteArray(List<uint> src, ref List<byte> dst)
        {
            // Packs four bytes per uint, least significant first: 0x12345678 becomes 0x78, 0x56,
            // 0x34, 0x12. An empty src gives an empty list.
            var dstArray = new byte[src.Count * 4];
            for (int i = 0; i < src.Count; i++)
            {
                dstArray[i * 4 + 3] = (byte)((src[i] & 0xff000000) >> 24);
                dstArray[i * 4 + 2] = (byte)((src[i] & 0x00ff0000) >> 16);
                dstArray[i * 4 + 1] = (byte)((src[i] & 0x0000ff00) >> 8);
                dstArray[i * 4] = (byte)(src[i] & 0x000000ff);
            }
            // dst is replaced with a new list rather than filled, which is why it is passed by
            // ref; since properties cannot be passed by ref, info.Array must be a field.
            dst = new List<byte>(dstArray);
        }
        /// <summary>
        /// Uint列表发生变化时的回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="list"></param>
        private void ByteArrayChangedEventHandler(object sender, List<uint> list)
        {
            if (sender is FeatureInfo)
            {
                var info = sender as FeatureInfo;
                // The first two entries of list are sent as the HDR parameters, so list must hold
                // at least two values. The raw ComponentID is cast straight to the component enum.
                var ret = CameraTool?.CameraContext?.Camera?.SetHDRParams((En_DEVICE_COMPONENT)info.ComponentID,list[0],list[1]);
                if(ret == (int)En_CAMERA_STATUS.CAM_ERR_SUCCESS)
                {
                    // The whole list is packed into info.Array only after a successful set, so a
                    // rejected value leaves the stored bytes as they were.
                    ToByteArray(list, ref info.Array);
                }
            }
        }
        /// <summary>
        /// ROI, fill-hole, outlier-removal and time-domain filter changes are passed straight to
        /// the camera; the status is not checked and nothing is rolled back.
        /// </summary>
        private void AECRoiChangedEventHandler(object sender, AEC_ROI_Data data)
        {
            if (sender is FeatureInfo)
            {
                //设置库中 ROI
                CameraTool?.CameraContext?.Camera?.SetAECRoi(data);
            }
        }
        private void FillHoleChangedEventHandler(object sender, FillHoleData data)
        {
            if (sender is FeatureInfo)
            {
                CameraTool?.CameraContext?.Camera?.SetFillHole(data);
            }
        }
        private void RemoveOutlierChangedEventHandler(object sender, RemoveOutlierData data)
        {
            if (sender is FeatureInfo)
            {
                CameraTool?.CameraContext?.Camera?.SetRemoveOutlier(data);
            }
        }
        private void TimeDomainFilterChangedEventHandler(object sender, TimeDFData data)
        {
            if (sender is FeatureInfo)
            {
                CameraTool?.CameraContext?.Camera?.SetTimeDomainFilter(data);
            }
        }
        /// <summary>
        /// 刷新参数面板的UI
        /// </summary>
        public void RefreshComponentsFeatures()
        {
            // Starts from an empty panel and dictionary, so calling this again rebuilds every
            // section instead of appending.
            ClearAllFeatures();
            //g_FeaturesList 0 DeviceComponent 
            //g_FeaturesList 1 DepthComponent
            //g_FeaturesList 2 ColorComponent
            //g_FeaturesList 3 IRLeftComponent
            //g_FeaturesList 4 IRRightComponent
            //g_FeaturesList 5 LaserComponent
            //Device Component
            En_DEVICE_COMPONENT cid = unchecked((En_DEVICE_COMPONENT)int.MinValue);
            // The device section is built unconditionally. Its dictionary key is int.MinValue cast
            // to the component enum, and it is the first entry added.
            _viewModel.DeviceViewModel = new DeviceComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
            _viewModel.DeviceViewModel.ComponentName = LanguageManage.GetString("Common_CamDevice");// "设备";
            _viewModel.DeviceViewModel.ComponentID = cid;
            _viewModel.DeviceViewModel.FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList?[0];

            // Each section receives CreateFeatures as its refresh callback and calls it with
            // itself to populate its RootPanel. That needs the section's dictionary key, which is
            // added just after the control is placed.
            BaseCameraComponentControl deviceControl = new DeviceComponentPanelControl(_viewModel.DeviceViewModel);
            (deviceControl as DeviceComponentPanelControl).CameraSourcControl = CameraControl;
            deviceControl.RefreshFeautresCallback = CreateFeatures;
             //根据所开启的component 动态扩展交互面板
            StackPanelRoot.Children.Add(deviceControl);
            //先添加device到Dictionary中
            ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();

            // This first streaming view model is used only by the depth section; each later
            // section creates its own.
            StreamingComponentPanelViewModel componentViewModel = new StreamingComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
            //Depth Component
            if ((_viewModel?.DepthVisible) == true)
            {
                cid = (En_DEVICE_COMPONENT)En_DEVICE_COMPONENT.COMPONENT_DEPTH;
                componentViewModel.ComponentName = LanguageManage.GetString("Common_CamDepth");// "深度";
                componentViewModel.ComponentID = cid;
                componentViewModel.FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList[1];
                // Each streaming section is handed the previewer for its own stream from
                // CameraControl.
                componentViewModel.Previewer = CameraControl.DepthPreviewer;
                componentViewModel.ForceViewEnabled();
                deviceControl = new StreamingComponentPanelControl(componentViewModel);
                deviceControl.RefreshFeautresCallback = CreateFeatures;
                StackPanelRoot.Children.Add(deviceControl);
                //先添加到Dictionary中
                ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();
            }
            

            //Color Component
            if ((_viewModel?.ColorVisible) == true)
            {
                cid = (En_DEVICE_COMPONENT)En_DEVICE_COMPONENT.COMPONENT_COLOR;
                componentViewModel = new StreamingComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
                componentViewModel.ComponentName = LanguageManage.GetString("Common_CamColor");// "彩色";
                componentViewModel.ComponentID = cid;
                componentViewModel.FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList[2];
                componentViewModel.Previewer = CameraControl.ColorPreviewer;
                componentViewModel.ForceViewEnabled();
                deviceControl = new StreamingComponentPanelControl(componentViewModel);
                deviceControl.RefreshFeautresCallback = CreateFeatures;
                StackPanelRoot.Children.Add(deviceControl);
                //先添加到Dictionary中
                ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();
            }


            //PointCloud Component
            if ((_viewModel?.DepthVisible) == true)
            {
                // The point-cloud section appears whenever depth does. It gets no FeaturesList,
                // previewer, refresh callback or dictionary entry, so CreateFeatures never runs
                // for it and the bulk refresh methods do not see it.
                cid = (En_DEVICE_COMPONENT)0x9000000;
                componentViewModel = new StreamingComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
                componentViewModel.ComponentName = LanguageManage.GetString("Common_CamPointCloud");// "点云";
                componentViewModel.ComponentID = cid;
                componentViewModel.ForceViewEnabled();
                deviceControl = new StreamingComponentPanelControl(componentViewModel);
                StackPanelRoot.Children.Add(deviceControl);
            }
            //IR Left Component
            if ((_viewModel?.IRLeftVisible) == true)
            {
                cid = (En_DEVICE_COMPONENT)En_DEVICE_COMPONENT.COMPONENT_IR_LEFT;
                componentViewModel = new StreamingComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
                componentViewModel.ComponentName = LanguageManage.GetString("Common_CamIRLeft");// "左IR";
                componentViewModel.ComponentID = cid;
                componentViewModel.FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList[3];
                componentViewModel.Previewer = CameraControl.IRLeftPreviewer;
                componentViewModel.ForceViewEnabled();
                deviceControl = new StreamingComponentPanelControl(componentViewModel);
                deviceControl.RefreshFeautresCallback = CreateFeatures;
                StackPanelRoot.Children.Add(deviceControl);
                //先添加到Dictionary中
                ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();
            }
            //IR Right Component
            if ((_viewModel?.IRRightVisible) == true)
            {
                cid = (En_DEVICE_COMPONENT)En_DEVICE_COMPONENT.COMPONENT_IR_RIGHT;
                componentViewModel = new StreamingComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl);
                componentViewModel.ComponentName = LanguageManage.GetString("Common_CamIRRight");// "右IR";
                componentViewModel.ComponentID = cid;
                componentViewModel.FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList[4];
                componentViewModel.Previewer = CameraControl.IRRightPreviewer;
                componentViewModel.ForceViewEnabled();
                deviceControl = new StreamingComponentPanelControl(componentViewModel);
                deviceControl.RefreshFeautresCallback = CreateFeatures;
                StackPanelRoot.Children.Add(deviceControl);
                //先添加到Dictionary中
                ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();
            }
            //Laser Component
            if ((_viewModel?.LaserVisible) == true)
            {
                cid = (En_DEVICE_COMPONENT)En_DEVICE_COMPONENT.COMPONENT_LASER;
                
                // The laser section uses the base view model and a LaserComponentPanelControl
                // instead of the streaming types, and has no previewer.
                deviceControl = new LaserComponentPanelControl(new BaseCameraComponentPanelViewModel(CameraTool, CameraViewModel, CameraControl) 
                { ComponentName = LanguageManage.GetString("Common_CamLaser"), ComponentID = cid, FeaturesList = CameraTool?.ConfigureInfo.AllFeatureList[5] });
                deviceControl.RefreshFeautresCallback = CreateFeatures;
                StackPanelRoot.Children.Add(deviceControl);
                //先添加到Dictionary中
                ComponentFeaturesDictionary[cid] = new List<FeatureViewModel>();
            }
            
            //CoordinateMap Component,两个imgSource都有的情况下才显示这个
            if ((_viewModel?.DepthVisible) == true)
            {
                // The RGB-depth mapping panel is added only when both depth and color are shown
                // and a tool is present; like the point-cloud section it has no callback or
                // dictionary entry.
                if (((_viewModel?.ColorVisible) == true) && CameraTool != null)
                {
                    cid = (En_DEVICE_COMPONENT)0x3000000;
                    Camera_RGB_DepthPanel_Control control = new Camera_RGB_DepthPanel_Control(new Camera_RGB_DepthPanel_ViewModel(CameraTool, CameraViewModel));
                    StackPanelRoot.Children.Add(control);
                }
            }
        }
        /// <summary>
        /// 根据不同的Feature类型，执行不同的分支，生成不同的控件
        /// </summary>
        /// <param name="control"></param>
        private void CreateFeatures(BaseCameraComponentControl control)
        {
            // Rebuilds one section's RootPanel from its view model's FeaturesList. Every editor's
            // view model holds the same FeatureInfo object as the list, so the write handlers'
            // updates to FeatureInfo are visible to the editor.
            var rootPanel = control.RootPanel;
            // Clearing first keeps a repeated call from stacking duplicate editors in the panel.
            rootPanel.Children.Clear();
            if (control.ViewModel?.FeaturesList != null)
            {
                if (control.ViewModel?.FeaturesList.Count > 0)
                {
                    //获取Parmas的当前组件ID
                    En_DEVICE_COMPONENT cid = control.ViewModel.ComponentID;
                    //参数列表中有几个参数，循环几次
                    for (int i = 0, n = control.ViewModel.FeaturesList.Count; i < n; i++)
                    {
                        var info = control.ViewModel.FeaturesList[i];
                        // FeatureType values outside the cases below reach default and get no
                        // editor.
                        En_FEATURE_TYPE type = (En_FEATURE_TYPE)info.FeatureType;
                        switch (type)
                        {                            
                            //参数的FeatureType是 En_FEATURE_TYPE_ENUM
                            case En_FEATURE_TYPE.FEATURE_TYPE_ENUM:
                                {
                                    #region
                                    //创建此参数的交互数据
                                    CameraParamsComBoxViewModel viewModel = new CameraParamsComBoxViewModel();
                                    // The combo box control raises EnumValueChangedEventHandler
                                    // itself, while sliders raise their events from the view
                                    // model; both paths end in the write handlers above.
                                    viewModel.FeatureInfo = info;
                                    viewModel.CameraTool = CameraTool;
                                    //创建UI控件，用于交互，对应CameraParamsComBoxControl
                                    CameraParamsComBoxControl comboxControl_new = new CameraParamsComBoxControl();
                                    comboxControl_new.ViewModel = viewModel;
                                    //调用这个事件方法在UI控件拉动后
                                    comboxControl_new.EnumValueChangedEventHandler += EnumValueChangedEventHandler;
                                    rootPanel.Children.Add(comboxControl_new);
                                    //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                    ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);

                                    #endregion
                                    break;
                                }
                            case En_FEATURE_TYPE.FEATURE_TYPE_INT:
                            case En_FEATURE_TYPE.FEATURE_TYPE_FLOAT:
                                {
                                    #region
                                    //不显示temperature节点
                                    if (info.FeatureID == (uint)En_DEVICE_COMPONENT_114_Features.COMPONENT114_BASE_TEMPERATURE
                                    || info.FeatureID == (uint)En_DEVICE_COMPONENT_115_Features.COMPONENT11400_TEMPERATURE
                                    || info.FeatureID == (uint)En_DEVICE_COMPONENT_116_Features.COMPONENT116_BOARD_TEMPERATURE)
                                    {
                                        // continue moves on to the next feature, so temperature
                                        // readouts get no slider and no dictionary entry.
                                        continue;
                                    }
                                    //创建此参数的交互数据
                                    CameraSliderViewModel viewModel = new CameraSliderViewModel();
                                    viewModel.FeatureInfo = info;
                                    viewModel.CameraTool = CameraTool;
                                    //创建UI控件，用于交互，对应CameraParamsSliderControl
                                    CameraParamsSliderControl sliderControl_new = new CameraParamsSliderControl();
                                    sliderControl_new.ViewModel = viewModel;
                                    rootPanel.Children.Add(sliderControl_new);
                                    //根据不同的Int或者Float调用不同的发生变化的事件方法
                                    if (type == En_FEATURE_TYPE.FEATURE_TYPE_INT)
                                    {
                                        // Int and float share the same slider control; only the
                                        // event subscribed differs.
                                        viewModel.IntValueChangedEventHandler += IntValueChangedEventHandler;
                                    }
                                    else if (type == En_FEATURE_TYPE.FEATURE_TYPE_FLOAT)
                                    {
                                        viewModel.FloatValueChangedEventHandler += FloatValueChangedEventHandler;
                                    }
                                    //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                    ComponentFeaturesDictionary[cid].Add(viewModel);

                                    #endregion
                                    break;
                                }
                            case En_FEATURE_TYPE.FEATURE_TYPE_BOOL:
                                {
                                    #region
                                    //创建此参数的交互数据
                                    CameraCheckBoxViewModel viewModel = new CameraCheckBoxViewModel();
                                    viewModel.FeatureInfo = info;
                                    viewModel.CameraTool = CameraTool;
                                    //创建UI控件，用于交互，对应CameraCheckBoxControl
                                    CameraCheckBoxControl checkboxControl_new = new CameraCheckBoxControl();
                                    checkboxControl_new.ViewModel = viewModel;
                                    rootPanel.Children.Add(checkboxControl_new);
                                    //调用这个事件方法在UI控件拉动后
                                    checkboxControl_new.ValueChangedEventHandler += BoolValueChangedEventHandler;
                                    //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                    ComponentFeaturesDictionary[cid].Add(viewModel);
                                    #endregion
                                    break;
                                }
                            case En_FEATURE_TYPE.FEATURE_TYPE_ARRAY:
                                {
                                    #region
                                    // Only the HDR timing array gets an editor; other array
                                    // features add nothing to the panel or dictionary.
                                    if (info.FeatureID == (uint)En_DEVICE_COMPONENT_154_Features.COMPONENT5400_HDR_TIM)
                                    {
                                        //创建此参数的交互数据
                                        CameraFeatureHdrViewModel viewModel = new CameraFeatureHdrViewModel(info.Array);
                                        viewModel.FeatureInfo = info;
                                        viewModel.CameraTool = CameraTool;
                                        //创建UI控件，用于交互，对应CameraFeatureHdrControl
                                        CameraFeatureHdrControl control_new = new CameraFeatureHdrControl();
                                        control_new.ViewModel = viewModel;
                                        rootPanel.Children.Add(control_new);
                                        //调用这个事件方法在UI控件拉动后
                                        control_new.ValueChangedEventHandler += ByteArrayChangedEventHandler;
                                        //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                        ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);
                                    }
                                    #endregion
                                    break;
                                }
                            case En_FEATURE_TYPE.FEATURE_TYPE_CMD:
                                {
                                    #region
                                    // Only the AEC ROI command gets an editor; other command
                                    // features add nothing.
                                    if(info.FeatureID==(uint)En_DEVICE_COMPONENT_51_Features.COMPONENT5100_AEC_ROI)
                                    {
                                        //创建此参数的交互数据
                                        if (CameraTool?.ConfigureInfo.AECROI_Data.isSetted() == false)
                                        {
                                            // ROI data is read from the camera only while the
                                            // tool's stored copy is not yet set. With a null
                                            // CameraTool the comparison is null == false, which is
                                            // false, so no read is tried.
                                            int ret = -1; AEC_ROI_Data data;
                                            (ret, data) = CameraTool.CameraContext.Camera.GetAECRoi();
                                            // A status of 0 is taken as success, and only then is
                                            // the device's ROI copied into ConfigureInfo before
                                            // the ROI view model is built from CameraTool.
                                            if (ret == 0)//Success
                                            {
                                                CameraTool.ConfigureInfo.AECROI_Data.CopyFrom(data);
                                            }
                                        }
                                        CameraFeatureROIViewModel viewModel = new CameraFeatureROIViewModel(CameraTool);
                                        viewModel.FeatureInfo = info;
                                        viewModel.CameraTool = CameraTool;
                                        //创建UI控件，用于交互，对应CameraFeatureROIControl
                                        CameraFeatureROIControl control_new = new CameraFeatureROIControl();
                                        control_new.ViewModel = viewModel;
                                        // The ROI editor is tied to the color previewer whichever
                                        // section it appears in.
                                        control_new.Previewer = CameraControl.ColorPreviewer;
                                        rootPanel.Children.Add(control_new);
                                        //调用这个事件方法在UI控件拉动后
                                        control_new.ValueChangedEventHandler += AECRoiChangedEventHandler;
                                        //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                        ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);
                                    }
                                    #endregion
                                    break;
                                }
                            case En_FEATURE_TYPE.FEATURE_TYPE_CUSTOM:
                                {
                                    // Custom features are matched by ID to fill-hole,
                                    // outlier-removal or time-domain filter editors; any other
                                    // custom ID takes the else continue and is skipped.
                                    if(info.FeatureID==(uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_FILL_HOLE)
                                    {
                                        //创建此参数的交互数据
                                        CameraFeatureFillHoleViewModel viewModel = new CameraFeatureFillHoleViewModel(CameraTool);
                                        viewModel.FeatureInfo = info;
                                        viewModel.CameraTool = CameraTool;
                                        //创建UI控件，用于交互，对应CameraFeatureFillHoleControl
                                        CameraFeatureFillHoleControl control_new = new CameraFeatureFillHoleControl();
                                        control_new.ViewModel = viewModel;
                                        rootPanel.Children.Add(control_new);
                                        //调用这个事件方法在UI控件拉动后
                                        control_new.ValueChangedEventHandler += FillHoleChangedEventHandler;
                                        //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                        ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);
                                    }
                                    else if(info.FeatureID == (uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_REMOVE_OUTLIER)
                                    {
                                        //创建此参数的交互数据
                                        CameraFeatureRemoveOutlierViewModel viewModel = new CameraFeatureRemoveOutlierViewModel(CameraTool);
                                        viewModel.FeatureInfo = info;
                                        viewModel.CameraTool = CameraTool;
                                        //创建UI控件，用于交互，对应CameraFeatureRemoveOutlierControl
                                        CameraFeatureRemoveOutlierControl control_new = new CameraFeatureRemoveOutlierControl();
                                        control_new.ViewModel = viewModel;
                                        rootPanel.Children.Add(control_new);
                                        //调用这个事件方法在UI控件拉动后
                                        control_new.ValueChangedEventHandler += RemoveOutlierChangedEventHandler;
                                        //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                        ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);
                                    }
                                    else if (info.FeatureID == (uint)En_DEVICE_COMPONENT_53_Features.COMPONENT5300_TIME_DF)
                                    {
                                        //创建此参数的交互数据
                                        CameraFeatureTimeDFViewModel viewModel = new CameraFeatureTimeDFViewModel(CameraTool);
                                        viewModel.FeatureInfo = info;
                                        viewModel.CameraTool = CameraTool;
                                        //创建UI控件，用于交互，对应CameraFeatureTimeDFControl
                                        CameraFeatureTimeDFControl control_new = new CameraFeatureTimeDFControl();
                                        control_new.ViewModel = viewModel;
                                        rootPanel.Children.Add(control_new);
                                        //调用这个事件方法在UI控件拉动后
                                        control_new.ValueChangedEventHandler += TimeDomainFilterChangedEventHandler;
                                        //将Dictionary中的<ComponentID,FeatureViewModel>更新，方便后续更新显示时索引对应列表
                                        ComponentFeaturesDictionary[cid].Add((FeatureViewModel)viewModel);
                                    }
                                    else continue;
                                    break;
                                }

                            default:
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 刷新所有feature是否可以启用
        /// </summary>
        /// <param name="enabled"></param>
        public void RefreshAllFeaturesIsEnabled(bool enabled)
        {
            // Walks every editor created so far. Non-custom features whose WritableAtRun is false
            // are switched to the given state and the rest are left alone. A null FeatureInfo
            // passes the type check but fails WritableAtRun == false, since null does not equal
            // false, so it is skipped.
            for (int i = 0; i < ComponentFeaturesDictionary.Count; i++)
            {
                var v_feature = ComponentFeaturesDictionary.ElementAt(i);
                List<FeatureViewModel> list = v_feature.Value;
                for (int j = 0; j < list.Count; j++)
                {
                    //先排除Custom类型参数
                    if (list[j].FeatureInfo?.FeatureType != (uint)En_FEATURE_TYPE.FEATURE_TYPE_CUSTOM)
                    {
                        if (list[j].FeatureInfo?.WritableAtRun==false)
                        {
                            list[j].Enabled = enabled;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新部分需要在采集后才能设置的变量
        /// </summary>
        public void RefreshAllFeaturesPostCaptureStarted()
        {
            // Only the laser section's temperature-control feature is re-read after capture
            // starts; without a laser section this returns at once.
            if (!ComponentFeaturesDictionary.ContainsKey(En_DEVICE_COMPONENT.COMPONENT_LASER))
                return;
            List<FeatureViewModel> list = ComponentFeaturesDictionary[En_DEVICE_COMPONENT.COMPONENT_LASER];
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].FeatureInfo.FeatureID == (uint)En_DEVICE_COMPONENT_47_Features.COMPONENT4700_TEMPERATURE_CONTROL)
                    {
                        // GetBool yields a nullable bool; a null tool or camera gives null and the
                        // check box is left unchanged. The entry is cast to
                        // CameraCheckBoxViewModel, which is what CreateFeatures builds for bool
                        // features.
                        var readable = _cameraTool?.CameraContext.Camera?.GetBool((uint)En_DEVICE_COMPONENT.COMPONENT_LASER, (uint)En_DEVICE_COMPONENT_47_Features.COMPONENT4700_TEMPERATURE_CONTROL);
                        if (readable.HasValue)
                            (list[i] as CameraCheckBoxViewModel).Checked = readable.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 刷新所有所有参数的值
        /// </summary>
        /// <param name="list"></param>
        public void RefreshAllFeaturesLifeCycle(List<Dictionary<uint, FeatureInfo>> list)
        {
            // Pairs the i-th dictionary entry with list[i] by position, not by component ID, so
            // list needs at least as many entries as the dictionary, in the order the sections
            // were added. For example, with device, depth and color sections, list[0], list[1] and
            // list[2] must hold the device, depth and color infos.
            for (int i = 0; i < ComponentFeaturesDictionary.Count; i++)
            {
                Dictionary<uint, FeatureInfo> infos = list.ElementAt(i);
                var v_feature = ComponentFeaturesDictionary.ElementAt(i);
                List<FeatureViewModel> featurelist = v_feature.Value;
                for (int j = 0; j < featurelist.Count; j++)
                {
                    var key = featurelist[j].FeatureInfo;
                    if (key != null)
                    {
                        // Features missing from the incoming dictionary keep their current
                        // display.
                        if (infos.TryGetValue(key.FeatureID, out _) == true)
                        {
                            var v = infos[key.FeatureID];
                            // Only combo boxes, sliders and check boxes are synced; HDR, ROI and
                            // filter editors are left as they are. The combo index is Curvalue
                            // truncated to int, so 2.0 gives index 2.
                            if (featurelist[j] is CameraParamsComBoxViewModel)
                            {
                                (featurelist[j] as CameraParamsComBoxViewModel).Index = (int)v.Curvalue;
                            }
                            else if (featurelist[j] is CameraSliderViewModel)
                            {
                                (featurelist[j] as CameraSliderViewModel).Value = v.Curvalue;
                            }
                            else if (featurelist[j] is CameraCheckBoxViewModel)
                            {
                                (featurelist[j] as CameraCheckBoxViewModel).Checked = Convert.ToBoolean(v.Curvalue);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 清空显示
        /// </summary>
        public void ClearAllFeatures()
        {
            // Drops every view model list and section control. The dictionary has to be seeded
            // again, as RefreshComponentsFeatures does, before CreateFeatures can run for any
            // section.
            ComponentFeaturesDictionary.Clear();
            this.StackPanelRoot.Children.Clear();
        }

    }
}
