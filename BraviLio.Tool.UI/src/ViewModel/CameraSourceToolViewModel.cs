/*
 * Backs a camera-source tool panel with bindable camera state, device-info strings and preview
 * sizes. A refresh runs device discovery off the UI thread and stores the result in the shared
 * CameraCenter.CamerasList. cameraInfoList is then rebuilt from that list for the camera selector,
 * and the camera configured in the tool is selected again. The layout methods read the actual size
 * of a tab's root Border and CameraImageRation to size each preview. Root_Tab0, Root_Tab2 and the
 * preview view models must be assigned before any layout method runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using BraviLio.Tool.UI.ViewModel;

using BraviLio.Utils;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Internal;

using HelixToolkit.Wpf.SharpDX;
using BraviLio.Camera;

using SharpDX;
using SharpDX.Direct3D11;
using SharpDX.Direct3D;
using NLog;
using HelixToolkit.Wpf.SharpDX.Model.Scene;
using HelixToolkit.Wpf.SharpDX.Controls;

namespace BraviLio.Tool.UI.ViewModel
{
	public class CameraSourceToolViewModel: ObservableObject
	{
		public int CameraSelectedIndex
		{
			get => GetProperty<int>();
			set => SetProperty(value);
		}

		private CameraSourceTool _cameraTool;

		public string CameraState
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public bool CameraControlPanelEnabled
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool CameraOpened
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool CameraFeaturesPanelEnabled
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool BtnRefreshCamerasEnabled
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool CaptureChangeEnabled
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool AutoCapturing
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public VisionImage RGB_DepthImg
		{
			get => GetProperty<VisionImage>();
			set => SetProperty(value);
		}

		public Border Root_Tab0;
		public Border Root_Tab2;

		public CameraComponentPreviewViewModel DepthModel { get; set; }
		public CameraComponentPreviewViewModel ColorModel { get; set; }
		public CameraComponentPreviewViewModel IRLeftModel { get; set; }
		public CameraComponentPreviewViewModel IRRightModel { get; set; }
		public CameraComponentPreviewViewModel RGB_Depth_Model { get; set; }
		public CameraToolPoint3DPreviewViewModel Point3DModel { get; set; }
		public CameraToolPoint3DPreviewViewModel Color3DModel { get; set; }

		public CameraParamsPanelViewModel ParamsViewModel;

		public int RowNum
		{
			get => GetProperty<int>();
			set => SetProperty(value);
		}

		public int ColumnNum
		{
			get => GetProperty<int>();
			set => SetProperty(value);
		}

		/// <summary>
		/// Width-to-height ratio used by every layout: a preview width is its height times this
		/// value. The property uses a plain field rather than SetProperty.
		/// </summary>
		private double _CameraImageRation;
		public double CameraImageRation
		{
			get
			{
				return _CameraImageRation;
			}
			set
			{
				_CameraImageRation = value;
			}
		}

		public bool TryOpenCamera
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public bool CameraListEnabled
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public double PreviewGridWidth
		{
			get => GetProperty<double>();
			set => SetProperty(value);
		}

		public double PreviewGridHeight
		{
			get => GetProperty<double>();
			set => SetProperty(value);
		}

		public int TabSelectedIndex
		{
			get => GetProperty<int>();
			// Tab 0 gets the 2D layout and tab 2 the registration layout; any other index only
			// stores the value. The layout runs 200 ms after the switch, so it reads the Border
			// sizes after that delay rather than at the moment of the change.
			set
			{
				SetProperty(value);
				Task.Delay(200).ContinueWith(t =>
				{
					// The layout touches view-model and UI sizes, so it is marshalled onto the
					// dispatcher; if Application.Current is null, nothing runs.
					Application.Current?.Dispatcher.Invoke(() =>
					{
						if (value == 0)
						{
							UpdatePreviewLayout_2D();
						}
						else if (value == 2)
						{
							UpdatePreviewLayout_Reg();
						}
					});
				});
			}
		}

		public string InterfaceName
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string SerialNumber
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string Vendor
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string Model
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string MacAddress
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string IPAddress
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string FirmWareVersion
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public string ConfigVersion
		{
			get => GetProperty<string>();
			set => SetProperty(value);
		}

		public bool IsNetDevice
		{
			get => GetProperty<bool>();
			set => SetProperty(value);
		}

		public RefreshCamerasListCommand RefreshCamerasListCommand { get; set; }

		/// <summary>
		/// Item source for the camera selector, always rebuilt from CameraCenter.CamerasList rather
		/// than merged into.
		/// </summary>
		public ObservableCollection<CameraInfoModel> cameraInfoList = new ObservableCollection<CameraInfoModel>();
		public CameraSourceToolViewModel(CameraSourceTool cameraSourceTool)
		{
			// The list and refresh button start enabled, while the control and feature panels stay
			// disabled until a refresh completes; the grid starts at 1x1.
			BtnRefreshCamerasEnabled = true;
			CameraControlPanelEnabled = false;
			CameraFeaturesPanelEnabled = false;
			CameraListEnabled = true;
			_cameraTool = cameraSourceTool;
			RefreshCamerasListCommand = new RefreshCamerasListCommand(refreshCamerasList);
			RowNum = 1;
			ColumnNum = 1;
			CaptureChangeEnabled = true;
		}

		/// <summary>
		/// 相机列表是刷新
		/// </summary>
		private async void refreshCamerasList()
		{
			/// 取相机工具的相机状态（不用缓存的检测参数）
			if (_cameraTool.CameraContext.CurrentState == EnCameraState.Capturing)
			{
				// Refreshing is refused while the camera is capturing, and nothing is cleared in
				// that case.
				MessageBox.Show(LanguageManage.GetString("CameraSourceControl_Tips1"));
				return;
			}

			cameraInfoList.Clear();
			ClearCameraBaseInfo();

			// Disabling the refresh button during discovery prevents a second refresh from
			// overlapping this one.
			BtnRefreshCamerasEnabled = false;
			CameraControlPanelEnabled = false;

			// Discovery runs on a worker thread with the TryOpenCamera flag; when started from the
			// UI thread, the code after the await resumes there.
			CameraCenter.CamerasList = await Task.Run(() =>
			{
				return CameraSingle.RefreshCamerasInfo(TryOpenCamera);
			});

			RefreshCameraCombox();

			BtnRefreshCamerasEnabled = true;
			CameraControlPanelEnabled = true;
		}

		/// <summary>
		/// 共用相机列表信息到 相机选择列表CameraCombox UI中(且不会改动当前已选择的列表)
		/// </summary>
		public void RefreshCameraCombox()
		{
			// With an empty camera list, cameraInfoList and the selection are left untouched, but
			// the refresh button is still re-enabled.
			if (CameraCenter.CamerasList.Count > 0)
			{
				cameraInfoList.Clear();

				bool hasMatchSelected = false;
				for (int i = 0; i < CameraCenter.CamerasList.Count; i++)
				{
					cameraInfoList.Add(new CameraInfoModel()
					{
						ID = CameraCenter.CamerasList[i].id,
						Data = CameraCenter.CamerasList[i]
					});

					// 如果当前选中相机在新的集合列表中也有，则重新再赋值下
					if (_cameraTool.ConfigureInfo.CameraSource == CameraCenter.CamerasList[i].id)
					{
						// If several entries match, the last one wins. For example, with three
						// cameras and the configured source at index 2, the selection becomes 2;
						// with no match, it falls back to 0.
						hasMatchSelected = true;
						CameraSelectedIndex = i;
					}
				}

				if (!hasMatchSelected)
					CameraSelectedIndex = 0;
			}
			BtnRefreshCamerasEnabled = true;
		}

		/// <summary>
		/// 从UI中的可选项中删除相机id
		/// </summary>
		/// <param name="id"></param>
		public void RemoveFromDeviceList(string id)
		{
			// FindIndex returns -1 for an unknown id, leaving both lists unchanged; only the first
			// entry with that id is removed.
			int index = CameraCenter.CamerasList.FindIndex(e => e.id == id);
			if (index >= 0 && index < CameraCenter.CamerasList.Count)
			{
				CameraCenter.CamerasList.RemoveAt(index);

				// The selector list is rebuilt without resetting CameraSelectedIndex.
				cameraInfoList.Clear();
				for (int i = 0; i < CameraCenter.CamerasList.Count; i++)
				{
					cameraInfoList.Add(new CameraInfoModel()
					{
						ID = CameraCenter.CamerasList[i].id,
						Data = CameraCenter.CamerasList[i]
					});
				}
			}
		}

		/// <summary>
		/// 更新发射注册 预览布局
		/// </summary>
		public void UpdatePreviewLayout_Reg()
		{
			// When the output type is Both, no sizes are changed here. RowNum comes from the last
			// 2D layout.
			if (_cameraTool.ConfigureInfo.RGB_Depth_AlignOutputType != EnRGBDepthAlignOutputType.Both)
			{
				this.PreviewGridWidth = Root_Tab2.ActualWidth;
				this.PreviewGridHeight = Root_Tab2.ActualHeight;
				// The height left after subtracting 28 per row sets the size, and the width is
				// clamped to the grid. For example, an 800x628 grid with one row and ratio 4/3
				// gives 600 high and 800 wide, which fits. A 640-wide grid clamps the width to 640
				// and gives a height of 480.
				double drwH = PreviewGridHeight - 28 * RowNum;
				double drwW = drwH * CameraImageRation;
				if (drwW > PreviewGridWidth)
				{
					drwW = PreviewGridWidth;
					drwH = drwW / CameraImageRation;
				}

				RGB_Depth_Model.PreviewWidth = drwW;
				RGB_Depth_Model.PreviewHeight = drwH;
				RGB_Depth_Model.TopBarWidth = drwW;
			}
		}

		public void UpdatePreviewLayout(double W, double H)
		{
			// A zero W or H keeps the previous grid size. Tabs 0 and 2 overwrite these values from
			// their Border sizes anyway.
			if (W != 0 && H != 0)
			{
				PreviewGridWidth = W;
				PreviewGridHeight = H;
			}

			if (TabSelectedIndex == 0)
				UpdatePreviewLayout_2D();
			else if (TabSelectedIndex == 2)
				UpdatePreviewLayout_Reg();
		}


		/// <summary>
		/// 更新2D 预览布局
		/// </summary>
		public void UpdatePreviewLayout_2D()
		{
			this.PreviewGridWidth = Root_Tab0.ActualWidth;
			this.PreviewGridHeight = Root_Tab0.ActualHeight;

            #region 求出有没有选中的相机数量
			// Counts the enabled preview components, from 0 to 4.
			int enabledImgNum = 0;
			if (DepthModel.Enabled)
			{
				enabledImgNum++;
			}
            if (ColorModel.Enabled)
            {
				enabledImgNum++;
			}

            if (IRLeftModel.Enabled)
            {
				enabledImgNum++;
			}

            if (IRRightModel.Enabled)
            {
				enabledImgNum++;
			}
			#endregion

			#region 求出行列数
			// One image gives 1x1, two give 1x2, three give 1x3 and four give 2x2. With none
			// enabled, the previous row and column counts stay.
			if (enabledImgNum == 1)
			{
				RowNum = ColumnNum = 1;
			}
            else if(enabledImgNum == 2)
			{
				RowNum = 1;
				ColumnNum = 2;
			}
			else if(enabledImgNum == 3)
			{
				RowNum = 1;
				ColumnNum = 3;
			}
			else if(enabledImgNum == 4)
			{
				RowNum = 2;
				ColumnNum = 2;
			}
			#endregion

			#region 求出每个图像的宽和高
			double itemWidth = 0;
			double itemHeight = 0;
			double remainH = PreviewGridHeight - 28 * RowNum;
			if (RowNum == 1 && ColumnNum == 1)
			{
				// A single image uses the full remaining height and is clamped to the grid width,
				// as in the registration layout.
				itemHeight = remainH;
				itemWidth = itemHeight * CameraImageRation;
				if (itemWidth > PreviewGridWidth)
				{
					itemWidth = PreviewGridWidth;
					itemHeight = itemWidth / CameraImageRation;
				}
			}
			else if (RowNum == 1 && ColumnNum > 1)
			{
				// In one row, the width is split evenly and the height follows the ratio without a
				// height check. For example, 900 wide with three columns and ratio 1.5 gives
				// 300x200.
				itemWidth = PreviewGridWidth / ColumnNum;
				itemHeight = itemWidth / CameraImageRation;
			}
			else
			{
				// For 2x2, the remaining height is split per row and the width follows the ratio
				// without a width check. For example, a height of 656 leaves 600, so each item is
				// 300 high and, at ratio 4/3, 400 wide.
				itemHeight = remainH / RowNum;
				itemWidth = itemHeight * CameraImageRation;
			}

			Console.WriteLine($"itemWidth = {itemWidth} , itemHeight = {itemHeight}");
			#endregion

            #region 赋值
            // Only enabled components receive new sizes; disabled ones keep their old values.
            if (DepthModel.Enabled)
			{
				DepthModel.TopBarWidth = itemWidth;
				DepthModel.PreviewWidth = itemWidth;
				DepthModel.PreviewHeight = itemHeight;
			}

			if (ColorModel.Enabled)
			{
				ColorModel.TopBarWidth = itemWidth;
				ColorModel.PreviewWidth = itemWidth;
				ColorModel.PreviewHeight = itemHeight;
			}

			if (IRLeftModel.Enabled)
			{
				IRLeftModel.TopBarWidth = itemWidth;
				IRLeftModel.PreviewWidth = itemWidth;
				IRLeftModel.PreviewHeight = itemHeight;
			}

			if(IRRightModel.Enabled)
			{
				IRRightModel.TopBarWidth = itemWidth;
				IRRightModel.PreviewWidth = itemWidth;
				IRRightModel.PreviewHeight = itemHeight;
			}
			#endregion
		}

		public bool IsAnyComponentEnabled()
		{
			return DepthModel.Enabled || ColorModel.Enabled || IRLeftModel.Enabled || IRRightModel.Enabled;
		}

		public void ClearCameraBaseInfo()
		{
			// Clears the displayed device details. CameraState and IsNetDevice are not reset.
			InterfaceName = "";
			SerialNumber = "";
			Vendor = "";
			Model = "";
			MacAddress = "";
			IPAddress = "";
			FirmWareVersion = "";
			ConfigVersion = "";
		}

		public void updateCameraBaseInfo(VisionDeviceBaseInfo info,bool isCameraOpened = false)
		{
			InterfaceName = info.iface.name;
			SerialNumber = info.id;
			Vendor = info.vendorName;
			Model = info.modelName;

			// An iface.type of 4 marks a network device. Only then are MAC and IP set; otherwise
			// their previous values remain.
			bool isNet = info.iface.type == 4;
			IsNetDevice = isNet;
			if (isNet)
			{
				MacAddress = info.iface.netInfo.mac; 
				IPAddress = info.iface.netInfo.ip;
			}

			// An empty build hash or config version is shown as localized text saying it will be
			// obtained after startup.
			if (!String.IsNullOrEmpty(info.buildHash))
			{
				FirmWareVersion = info.buildHash; 
			}
			else
			{
				FirmWareVersion = LanguageManage.GetString("CameraSourceControl_ObtainAfterStartup");
			}
			
			if (!String.IsNullOrEmpty(info.configVersion))
			{
				ConfigVersion = info.configVersion;
			}
			else
			{
				ConfigVersion = LanguageManage.GetString("CameraSourceControl_ObtainAfterStartup");
			}
			
			// For an opened camera, CameraState is left as it is.
			if (isCameraOpened)
			{
				return;
			}

			// An empty reserved field gives a blank state. A reserved text without a build hash is
			// shown as is, and when both are set the localized success text is shown.
			if (String.IsNullOrEmpty(info.reserved))
			{
				CameraState = "";
			}
			else if (String.IsNullOrEmpty(info.buildHash))
			{
				CameraState = info.reserved;
			}
			else
			{
				CameraState = LanguageManage.GetString("CameraSourceControl_TryOpenSuccess");
			}
		}

		/// <summary>
		/// 改变对应相机的信息,在获取到调用的配置脚本信息，
		/// </summary>
		public void SetCameraBaseInfo(VisionDeviceBaseInfo info)
		{
			// Replaces the Data of the first entry with the same id. With no match, the list stays
			// unchanged, but the details are still shown, and passing true leaves CameraState
			// untouched.
			for (int i = 0; i < cameraInfoList.Count; i++)
			{
				if (info.id == cameraInfoList[i].ID)
				{
					cameraInfoList[i].Data = info;
					break;
				}
			}

			updateCameraBaseInfo(info, true);
		}

	}

	/// <summary>
	/// Pairs an interaction mode with its display text; both values are fixed at construction.
	/// </summary>
	public class InteractiveModeDesc
	{
		public InteractiveMode Mode { get; init; }
		public string Desc { get; init; }
		public InteractiveModeDesc(InteractiveMode mode, string desc)
		{
			Mode = mode;
			Desc = desc;
		}
	}
}
