/*
 * Builds the main window's toolbox tree and adds the clicked tool to the current flow page. A
 * name-to-action map ties each toolbox entry to the method that creates its tool. The class also
 * lists every pin value of the page's tools and opens and saves project files. Every leaf entry
 * shares MainWindowToolCommand. When an entry is clicked, OnAddToolBox looks up the entry's
 * ToolTip in AddToolActionDictionary, and the matching adder creates a new tool and hands it to
 * CurrentPageViewModel at the entry's InsertIndex. When a page finishes running, its callback
 * marshals GetPropertyList onto the UI thread so PropertyList shows fresh values. SaveProject and
 * Clear work on the ToolBlock field, while adds, connections and the property list go through
 * CurrentPageViewModel and its own ToolBlock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using BraviLio.Tool;
using BraviLio.Common.WPF.Core;
using BraviLio.Tool.UI;
using Microsoft.Win32;
using System.Windows.Input;
using BraviLio.Core;
using System.Linq;
using BraviLio.Common.WPF.Core.Event;
using System.Windows.Controls;
using System.Windows;

using BraviLio.Common.WPF.Core.Theme;

namespace BraviLio.Studio.ViewModel
{
    /// <summary>
    /// Binding source for the main window, built on ObservableObject so the command, angle and flag
    /// properties raise change notifications through the base class's GetProperty/SetProperty
    /// store. Two pieces of state drive almost everything. CurrentPageViewModel is the target of
    /// every tool add and connection and the source of the property list. The ToolBlock field is
    /// what SaveProject writes and Clear disposes.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        /// <summary>
        /// Shared by every leaf entry of the toolbox. ToolBoxInit reads this property once per
        /// entry as it builds it, so the value must already be set when the tree is built or
        /// rebuilt; entries built earlier keep whatever command they were given.
        /// </summary>
        public ICommand MainWindowToolCommand
        {
            get { return GetProperty<ICommand>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// A bare RoutedCommand does no work itself; in WPF it only raises routed events, so
        /// closing a tab happens in whichever CommandBinding handles this command, not in this
        /// class.
        /// </summary>
        public RoutedCommand TabCloseCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Like TabCloseCommand, created with no handler here; its Executed behaviour comes from a
        /// WPF CommandBinding on the window.
        /// </summary>
        public RoutedCommand ProjectCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// Also a handler-less RoutedCommand; a menu item bound to it does nothing until a
        /// CommandBinding for it exists in the element tree.
        /// </summary>
        public RoutedCommand MenuItemCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty(value); }
        }

        /// <summary>
        /// One row per pin, rebuilt from scratch by GetPropertyList. Because it is an
        /// ObservableCollection bound to the UI, WPF only accepts changes to it from the UI thread,
        /// which is why OnToolPageRun dispatches the rebuild.
        /// </summary>
        public ObservableCollection<ToolViewModel> PropertyList = new ObservableCollection<ToolViewModel>();

        /// <summary>
        /// 当前页面渲染类
        /// </summary>
        public ToolPageViewModel CurrentPageViewModel;

        /// <summary>
        /// 工作流顶层对象，负责管理流程及各工具互相链接
        /// </summary>
        public ToolBlock ToolBlock;

        public ObservableCollection<ToolPageViewModel> ToolPageList = new ObservableCollection<ToolPageViewModel>();


        /// <summary>
        /// Emptied by Clear along with PropertyList.
        /// </summary>
        public ObservableCollection<LogViewModel> LogList = new ObservableCollection<LogViewModel>();

        /// <summary>
        /// Root of the toolbox tree: top-level leaves plus the 3D and 2D folders. ToolBoxInit fills
        /// it, and ToolBoxReNew empties and refills it.
        /// </summary>
        public ObservableCollection<ToolBoxViewModel> ToolList = new ObservableCollection<ToolBoxViewModel>();


        /// <summary>
        /// OnAddToolBox only looks at how many entries this holds. While it is empty, every toolbox
        /// click is logged and ignored.
        /// </summary>
        public Dictionary<string, TabItem> TabItems = new Dictionary<string, TabItem>();

        public double ToolBoxAutoHideAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double ImmediateAutoHideAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public double OutPutAutoHideAngle
        {
            get { return GetProperty<double>(); }
            set { SetProperty(value); }
        }

        public Visibility? IsHidden
        {
            get => GetProperty<Visibility>(); set => SetProperty(value);
        }

        public bool? IsEnable
        {
            get => GetProperty<bool>(); set => SetProperty(value);
        }

        public bool IsDesignerBtnEnable
        {
            get => GetProperty<bool>(); set => SetProperty(value);
        }


        /// <summary>
        /// The order matters: MainWindowToolCommand is assigned before ToolBoxInit runs, so every
        /// leaf entry captures a real command instead of null.
        /// </summary>
        public MainWindowViewModel()
        {

            // Execution goes to OnAddToolBox with the clicked entry as parameter;
            // CanExecuteForMainWindow returns true unconditionally, so the command is always
            // enabled.
            MainWindowToolCommand = new DelegateCommand(OnAddToolBox, CanExecuteForMainWindow);

            ToolBoxInit();

            // The three routed commands are created after the toolbox. No entry refers to them, so
            // their position in the constructor does not affect the tree.
            TabCloseCommand = new RoutedCommand();
            ProjectCommand = new RoutedCommand();
            MenuItemCommand = new RoutedCommand();

            ToolBoxAutoHideAngle = 90;
            ImmediateAutoHideAngle = 90;
            OutPutAutoHideAngle = 90;
        }

        /// <summary>
        /// Makes the given page the target for every later add, connection and property-list
        /// refresh. The page's run callback is pointed at OnToolPageRun, so each run refreshes
        /// PropertyList. A page set earlier keeps its callback, so its runs still reach this view
        /// model.
        /// </summary>
        public void InitCurrentPageViewModel(ToolPageViewModel toolPageViewModel)
        {
            CurrentPageViewModel = toolPageViewModel;
            // Assigning the delegate (not +=) replaces any run callback the page already had.
            CurrentPageViewModel.OnToolPageRunAction = OnToolPageRun;
        }

        

        /// <summary>
        /// Rebuilds the toolbox from scratch, fetching every display name again from
        /// LanguageManage. Tree labels and map keys come from the same GetString calls, so after
        /// the rebuild they match again. Existing ToolBoxViewModel instances are dropped, not
        /// updated.
        /// </summary>
        public void ToolBoxReNew()
        {
            ToolList.Clear();
            // Clears the old map instance before ToolBoxInit replaces it with a new one.
            if (AddToolActionDictionary != null)
            {
                AddToolActionDictionary.Clear();
            }
            
            // Refills ToolList and assigns a fresh AddToolActionDictionary built from the current
            // language strings.
            ToolBoxInit();
           
        }

        /// <summary>
        /// Builds the toolbox tree and the action map in one pass. Leaf entries get the shared
        /// command, a localized name, an icon key and false; folders get a null command and true,
        /// and receive children through their Tools collection. Folder objects are built first and
        /// attached to their parent later, so display order follows the Add calls at the end of
        /// each section, not the order of construction. The map at the end must use the same
        /// GetString keys as the leaves, or a click finds no action.
        /// </summary>
        private void ToolBoxInit()
        {
            //基础工具
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CameraSourceTool_Name"), "CameraImage", false));
            // These leaves sit directly in ToolList, ahead of the 3D and 2D folders added further
            // down.
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("MultiCamCalibTool_Name"), "CameraEnhance", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("MultiCamMergeTool_Name"), "CameraMeteringMatrix", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CSharpScriptTool_Name"), "LanguageCsharp", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("TcpServerTool_Name"), "ServerNetwork", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("TcpClientTool_Name"), "DesktopClassic", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("TcpTool_Name"), "LanConnect", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("ToolBlockTool_Name"), "FileImagePlus", false));
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("StringTemplateTool_Name"), "FormatListGroup", false));
            
            ToolList.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("MathExpressionTool_Name"), "MathCos", false));
            


            //--------------------------------交点--------------------------------------------
            ToolBoxViewModel tool4 = new(null, LanguageManage.GetString("IntersectionTool_Name"), "FolderOpenOutline", true);

            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectLineLineTool_Name"), "Close", false));
            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectCircleCircleTool_Name"), "CircleDouble", false));
            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectLineCircleTool_Name"), "CircleOffOutline", false));
            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectSegmentLineTool_Name"), "SortVariantOff", false));
            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectSegmentCircleTool_Name"), "VectorCurve", false));
            tool4.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("IntersectSegmentSegmentTool_Name"), "VectorPolyline", false));

            //--------------------------------创建-------------------------------------------------

            ToolBoxViewModel tool6 = new(null, LanguageManage.GetString("CreationTool_Name"), "FolderOpenOutline", true);

            // tool6 is attached to the 2D folder after tool4. Its label, CreationTool_Name, is
            // reused by the 3D creation folder; folders may share labels because folder names are
            // never map keys.
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateLineTool_Name"), "FlagOffOutline", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateLinePerpendicularTool_Name"), "NetworkStrengthOffOutline", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateLineParallelTool_Name"), "MathNorm", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateLineBisectPointsTool_Name"), "CandyOffOutline", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateCircleTool_Name"), "VectorCircleVariant", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateSegmentAvgSegsTool_Name"), "ChartTimelineVariant", false));
            tool6.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateSegmentTool_Name"), "VectorLine", false));



            //--------------------------------寻找拟合-------------------------------------------------
            ToolBoxViewModel tool7 = new(null, LanguageManage.GetString("FindAndFitTool_Name"), "FolderOpenOutline", true);
            // tool7 goes into the 2D folder third, after intersection and creation.
            tool7.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("FindLineTool_Name"), "CardOffOutline", false));
            tool7.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("FindCircleTool_Name"), "DiameterVariant", false));
            tool7.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("FitLineTool_Name"), "BookOffOutline", false));
            tool7.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("FitCircleTool_Name"), "CircleEditOutline", false));
            tool7.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("FitEllipseTool_Name"), "EllipseOutline", false));

            //--------------------------------众多Distances & Angles--------------------------------
            ToolBoxViewModel tool5 = new(null, LanguageManage.GetString("MeasurementTool_Name"), "FolderOpenOutline", true);

            // tool5 is attached last among the 2D sub-folders, even though it is built before
            // tool7 in the code that follows the creation section.
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("AngleLineLineTool_Name"), "AngleAcute", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("AnglePointPointTool_Name"), "VectorTriangle", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistancePointLineTool_Name"), "KeyboardTab", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistancePointPointTool_Name"), "MapMarkerDistance", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistancePointSegmentTool_Name"), "VectorPoint", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistanceCircleCircleTool_Name"), "LocationEnter", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistanceLineCircleTool_Name"), "CheckUnderlineCircleOutline", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistancePointCircleTool_Name"), "GoogleCirclesGroup", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistanceSegmentLineTool_Name"), "FormatTextWrappingClip", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistanceSegmentSegmentTool_Name"), "ChartTimelineVariantShimmer", false));
            tool5.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DistanceSegmentCircleTool_Name"), "VectorCircle", false));

            #region 3D

            //--------------------------------3D-------------------------------------------------------
            ToolBoxViewModel tool10 = new(null, LanguageManage.GetString("3DTool_Name"), "FolderOpenOutline", true);
            tool10.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthRenderTool_Name"), "FormatColorFill", false));
            tool10.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthSpeckleFilterTool_Name"), "ImageAutoAdjust", false));

            //Depth-----------------------------------------------------------------------------------
            ToolBoxViewModel depthToolBox = new(null, LanguageManage.GetString("DepthTool_Name"), "FolderOpenOutline", true);

            // Depth sub-folder; it becomes the first sub-folder of tool10 when attached.
            depthToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("OrthographicProjectionTool_Name"), "ProjectorScreen", false));
            depthToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthToPointCloudTool_Name"), "Soundcloud", false));
            depthToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthImageHeightCalculatorTool_Name"), "TableRowHeight", false));
            depthToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthImageVolumeCalculatorTool_Name"), "ArrangeBringForward", false));
            depthToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("DepthImagePlaneEstimatorTool_Name"), "TextureBox", false));

            //3D基本形状
            ToolBoxViewModel creation3DToolBox = new(null, LanguageManage.GetString("CreationTool_Name"), "FolderOpenOutline", true);

            // Separate from tool6 even though it shows the same CreationTool_Name label; each leaf
            // below is mapped by its own 3D-specific name.
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dLineTool_Name"), "Video3dOff", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dLineSegmentTool_Name"), "RayStartEnd", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dPlaneTool_Name"), "EarthBox", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateBoundingBoxTool_Name"), "PackageVariantClosed", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CreateOrientedBoundingBoxTool_Name"), "PackageVariantClosedMinus", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dSphereTool_Name"), "Sphere", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dCylinderTool_Name"), "Cylinder", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dCircleTool_Name"), "CircleMultiple", false));
            creation3DToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Create3dRectangleTool_Name"), "ShapeRectanglePlus", false));

            //Measurement---------------------------------------------------------------------------
            ToolBoxViewModel meaToolBox = new(null, LanguageManage.GetString("MeasurementTool_Name"), "FolderOpenOutline", true);

            //-------------------Angle&Dis---------------------------
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Angle3dLine3dLine3dTool_Name"), "AirplaneTakeoff", false));
            // meaToolBox reuses the MeasurementTool_Name label of tool5. Only the leaf names,
            // which are all distinct, take part in the lookup.
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Angle3dLine3Plane3dTool_Name"), "AngleObtuse", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Angle3dPlane3dPlane3dTool_Name"), "SendOutline", false));
            // Icon keys can repeat between entries; here the 2D point-to-point distance icon is
            // reused.
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dPoint3dTool_Name"), "MapMarkerDistance", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dLine3dTool_Name"), "MusicNoteOffOutline", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dLineSegment3dTool_Name"), "LaserPointer", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dPlane3dTool_Name"), "AirHumidifier", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dSphere3dTool_Name"), "RadiusOutline", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dLine3dSphere3dTool_Name"), "Radius", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dLineSegment3dSphere3dTool_Name"), "DiameterOutline", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPlane3dSphere3dTool_Name"), "PanoramaSphere", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dSphere3dSphere3dTool_Name"), "Diameter", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dCylinder3dTool_Name"), "CalendarTodayOutline", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dBoundingBox3dTool_Name"), "PackageVariantMinus", false));
            meaToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Distance3dPoint3dOrientedBoundingBox3dTool_Name"), "MicrosoftPowerpoint", false));

            //extract---------------------------------------------------------------------------------
            ToolBoxViewModel extractToolBox = new(null, LanguageManage.GetString("ExtractTool_Name"), "FolderOpenOutline", true);

            extractToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Extract3dSphereTool_Name"), "PanoramaSphereOutline", false));
            extractToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Extract3dCylinderTool_Name"), "DatabaseOutline", false));
            extractToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Extract3dPlaneTool_Name"), "EarthBoxPlus", false));

            //PointCloud-----------------------------------------------------------------------------
            ToolBoxViewModel pointCloudToolBox = new(null, LanguageManage.GetString("PointCloudTool_Name"), "FolderOpenOutline", true);

            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudLoadTool_Name"), "FileCloud", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudSaveTool_Name"), "ContentSaveAllOutline", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudTransformTool_Name"), "CloudTags", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudCropTool_Name"), "Crop", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudMergeTool_Name"), "WeatherCloudyArrowRight", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudPointRemoveTool_Name"), "CloudRefresh", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudBoundingBoxTool_Name"), "PackageVariant", false));
            pointCloudToolBox.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PointCloudDownSampleTool_Name"), "FileCloudOutline", false));


            //---------------------------------交点工具---------------------------------------------
            ToolBoxViewModel itscToolBox3d = new(null, LanguageManage.GetString("IntersectionTool_Name"), "FolderOpenOutline", true);

            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dLine3dSphere3dTool_Name"), "CloudTags", false));
            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dLine3dLine3dTool_Name"), "FormatWrapInline", false));
            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dLine3dPlane3dTool_Name"), "FloorLampTorchiereOutline", false));
            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dPlane3dPlane3dTool_Name"), "LayersTripleOutline", false));
            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dPlane3dSphere3dTool_Name"), "FormatWrapInline", false));
            itscToolBox3d.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("Intersect3dPlane3dCylinder3dTool_Name"), "CylinderOff", false));

            // These Add calls set the visible order under 3D: depth, point cloud, creation,
            // measurement, extraction, intersection. This differs from the order in which the
            // folders were built above.
            tool10.Tools.Add(depthToolBox);
            tool10.Tools.Add(pointCloudToolBox);
            tool10.Tools.Add(creation3DToolBox);
            tool10.Tools.Add(meaToolBox);
            tool10.Tools.Add(extractToolBox);
            tool10.Tools.Add(itscToolBox3d);

            // 3D folder goes after the ten top-level leaves.
            ToolList.Add(tool10);

            #endregion

            // The 2D folder is built last and appended after the 3D folder, so the final ToolList
            // order is the ten leaves, then 3D, then 2D.
            ToolBoxViewModel tool2 = new(null, LanguageManage.GetString("2DTool_Name"), "FolderOpenOutline", true);
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("ImageSourceTool_Name"), "VideoMinus", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("ImageLoadTool_Name"), "FileImagePlusOutline", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("ImageSaveTool_Name"), "ContentSaveCog", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("ImageConvertTool_Name"), "ImageEdit", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CaliperTool_Name"), "Ruler", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("BlobTool_Name"), "LiquidSpot", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PM2dTool_Name"), "TabSearch", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PMAlignTool_Name"), "ImageSearchOutline", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("CalibCheckerboardTool_Name"), "CheckerboardPlus", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("BgBuilderTool_Name"), "FileImagePlus", false));
            tool2.Tools.Add(new(this.MainWindowToolCommand, LanguageManage.GetString("PackageMeasureTool_Name"), "FileImagePlus", false));
            // Sub-folders are added after the 2D leaves, so within 2D the single tools list first
            // and the four groups follow.
            tool2.Tools.Add(tool4);
            tool2.Tools.Add(tool6);
            tool2.Tools.Add(tool7);
            tool2.Tools.Add(tool5);
            ToolList.Add(tool2);

            // Maps each localized display name to the method that adds that tool, passing through
            // the insert index. The collection initializer calls Dictionary.Add, so two tool names
            // that translate to the same string make this line throw ArgumentException and leave
            // the map unset. For example, a click on the entry named by FindLineTool_Name succeeds
            // only if that entry's ToolTip equals the GetString result used as its key here.
            AddToolActionDictionary = new()
            {
                { LanguageManage.GetString("CameraSourceTool_Name"), i => CameraSourceToolAdd(i) },
                { LanguageManage.GetString("HandEyeCalibTool_Name"), i => HandEyeCalibToolAdd(i) },
                { LanguageManage.GetString("MultiCamCalibTool_Name"), i => MultiCamCalibToolAdd(i) },
                { LanguageManage.GetString("MultiCamMergeTool_Name"), i => MultiCamMergeToolAdd(i) },
                { LanguageManage.GetString("ImageSourceTool_Name"), i => ImageSourceToolAdd(i) },
                { LanguageManage.GetString("ImageConvertTool_Name"), i => ImageConvertToolAdd(i) },
                { LanguageManage.GetString("ImageSaveTool_Name"), i => ImageSaveToolAdd(i) },
                { LanguageManage.GetString("CSharpScriptTool_Name"), i => CSharpScriptToolAdd(i) },
                { LanguageManage.GetString("TcpTool_Name"), i => TcpToolAdd(i) },
                { LanguageManage.GetString("PackageMeasureTool_Name"), i => PackageMeasureToolAdd(i) },
                { LanguageManage.GetString("BgBuilderTool_Name"), i=>BgBuilderToolAdd(i) },
                { LanguageManage.GetString("DistancePointLineTool_Name"), i => DistancePointLineToolAdd(i) },
                { LanguageManage.GetString("IntersectLineLineTool_Name"), i => IntersectLineLineToolToolAdd(i) },
                { LanguageManage.GetString("IntersectLineCircleTool_Name"), i => IntersectLineCircleToolAdd(i) },
                { LanguageManage.GetString("AngleLineLineTool_Name"), i => AngleLineLineToolAdd(i) },
                { LanguageManage.GetString("AnglePointPointTool_Name"), i => CreateAnglePointPointToolAdd(i) },
                { LanguageManage.GetString("ToolBlockTool_Name"), i => AddToolBlock(i) },
                { LanguageManage.GetString("DepthRenderTool_Name"), i => DepthRenderToolAdd(i) },
                { LanguageManage.GetString("DepthSpeckleFilterTool_Name"), i => DepthSpeckleFilterToolAdd(i) },
                { LanguageManage.GetString("IntersectCircleCircleTool_Name"), i => IntersectCircleCircleToolAdd(i) },
                { LanguageManage.GetString("SetupHelperTool_Name"), i=>SetupHelperToolAdd(i) },
                { LanguageManage.GetString("CaliperTool_Name"), i => CaliperToolAdd(i) },
                { LanguageManage.GetString("FindLineTool_Name"), i => FindLineToolAdd(i) },
                { LanguageManage.GetString("FindCircleTool_Name"), i => FindCircleToolAdd(i) },
                { LanguageManage.GetString("DistanceCircleCircleTool_Name"), i => DistanceCircleCircleToolAdd(i) },
                { LanguageManage.GetString("DistanceLineCircleTool_Name"), i => DistanceLineCircleToolAdd(i) },
                { LanguageManage.GetString("DistancePointCircleTool_Name"), i => DistancePointCircleToolAdd(i) },
                { LanguageManage.GetString("FitLineTool_Name"), i => FitLineToolAdd(i) },
                { LanguageManage.GetString("FitCircleTool_Name"), i => FitCircleToolAdd(i) },
                { LanguageManage.GetString("FitEllipseTool_Name"), i => FitEllipseToolAdd(i) },
                { LanguageManage.GetString("CreateLineTool_Name"), i => CreateLineToolAdd(i) },
                { LanguageManage.GetString("CreateLinePerpendicularTool_Name"), i => CreateLinePerpendicularToolAdd(i) },
                { LanguageManage.GetString("CreateLineParallelTool_Name"), i => CreateLineParallelToolAdd(i) },
                { LanguageManage.GetString("CreateLineBisectPointsTool_Name"), i => CreateLineBisectPointsToolAdd(i) },
                { LanguageManage.GetString("CreateCircleTool_Name"), i => CreateCircleToolAdd(i) },
                { LanguageManage.GetString("CreateSegmentAvgSegsTool_Name"), i => CreateSegmentAvgSegsToolAdd(i) },
                { LanguageManage.GetString("CreateSegmentTool_Name"), i => CreateSegmentToolAdd(i) },
                { LanguageManage.GetString("DistancePointPointTool_Name"), i => DistancePointPointToolAdd(i) },
                { LanguageManage.GetString("DistancePointSegmentTool_Name"), i => DistancePointSegmentToolAdd(i) },
                { LanguageManage.GetString("DistanceSegmentLineTool_Name"), i => DistanceSegmentLineToolAdd(i) },
                { LanguageManage.GetString("DistanceSegmentSegmentTool_Name"), i => DistanceSegmentSegmentToolAdd(i) },
                { LanguageManage.GetString("DistanceSegmentCircleTool_Name"), i => DistanceSegmentCircleToolAdd(i) },
                { LanguageManage.GetString("IntersectSegmentLineTool_Name"), i => IntersetSegmentLineToolAdd(i) },
                { LanguageManage.GetString("IntersectSegmentCircleTool_Name"), i => IntersetSegmentCircleToolAdd(i) },
                { LanguageManage.GetString("IntersectSegmentSegmentTool_Name"), i => IntersetSegmentSegmentToolAdd(i) },
                { LanguageManage.GetString("PM2dTool_Name"), i => PMAlignToolAdd(i) },
                { LanguageManage.GetString("PMAlignTool_Name"), i => PMAlignToolToolAdd(i) },
                { LanguageManage.GetString("BlobTool_Name"), i => BlobToolAdd(i) },
                { LanguageManage.GetString("CalibCheckerboardTool_Name"), i => CalibCheckerboardToolAdd(i) },
                { LanguageManage.GetString("TcpServerTool_Name"), i => TcpServerToolAdd(i) },
                { LanguageManage.GetString("TcpClientTool_Name"), i => TcpClientToolAdd(i) },
                { LanguageManage.GetString("StringTemplateTool_Name"), i => StringTemplateToolAdd(i) },
                { LanguageManage.GetString("DepthImageHeightCalculatorTool_Name"), i => DepthImageHeightCalculatorToolAdd(i) },
                { LanguageManage.GetString("DepthImageVolumeCalculatorTool_Name"), i => DepthImageVolumeCalculatorToolAdd(i) },
                { LanguageManage.GetString("DepthImagePlaneEstimatorTool_Name"), i => DepthImagePlaneEstimatorToolAdd(i) },
                { LanguageManage.GetString("Create3dLineTool_Name"), i => Create3dLineToolAdd(i) },
                { LanguageManage.GetString("Create3dLineSegmentTool_Name"), i => Create3dLineSegmentToolAdd(i) },
                { LanguageManage.GetString("Create3dPlaneTool_Name"), i => Create3dPlaneToolAdd(i) },
                { LanguageManage.GetString("CreateBoundingBoxTool_Name"), i => CreateBoundingBoxToolAdd(i) },
                { LanguageManage.GetString("CreateOrientedBoundingBoxTool_Name"), i => CreateOrientedBoundingBoxTool(i) },
                { LanguageManage.GetString("Create3dSphereTool_Name"), i => Create3dSphereToolAdd(i) },
                { LanguageManage.GetString("Create3dCylinderTool_Name"), i => Create3dCylinderToolAdd(i) },
                { LanguageManage.GetString("Create3dCircleTool_Name"), i => Create3dCircleToolAdd(i) },
                { LanguageManage.GetString("Create3dRectangleTool_Name"), i => Create3dRectangleToolAdd(i) },
                { LanguageManage.GetString("PointCloudLoadTool_Name"), i => PointCloudLoadToolAdd(i) },
                { LanguageManage.GetString("PointCloudTransformTool_Name"), i => PointCloudTransformToolAdd(i) },
                { LanguageManage.GetString("PointCloudMergeTool_Name"), i => PointCloudMergeToolAdd(i) },
                { LanguageManage.GetString("PointCloudCropTool_Name"), i => PointCloudCropToolAdd(i) },
                { LanguageManage.GetString("DepthToPointCloudTool_Name"), i => DepthToPointCloudToolAdd(i) },
                { LanguageManage.GetString("PointCloudPointRemoveTool_Name"), i => PointCloudPointRemoveToolAdd(i) },
                { LanguageManage.GetString("PointCloudBoundingBoxTool_Name"), i => PointCloudBoundingBoxToolAdd(i) },
                { LanguageManage.GetString("Extract3dSphereTool_Name"), i => Extract3dSphereToolAdd(i) },
                { LanguageManage.GetString("Extract3dCylinderTool_Name"), i => Extract3dCylinderToolAdd(i) },
                { LanguageManage.GetString("PointCloudDownSampleTool_Name"), i => PointCloudDownSampleToolAdd(i) },
                { LanguageManage.GetString("Extract3dPlaneTool_Name"), i => Extract3dPlaneToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dLine3dTool_Name"), i => Distance3dPoint3dLine3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dPlane3dTool_Name"), i => Distance3dPoint3dPlane3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dLine3dSphere3dTool_Name"), i => Distance3dLine3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dPoint3dTool_Name"), i => Distance3dPoint3dPoint3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dLineSegment3dTool_Name"), i => Distance3dPoint3dLineSegment3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPlane3dSphere3dTool_Name"), i => Distance3dPlane3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dCylinder3dTool_Name"), i => Distance3dPoint3dCylinder3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dSphere3dTool_Name"), i => Distance3dPoint3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dLineSegment3dSphere3dTool_Name"), i => Distance3dLineSegment3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dOrientedBoundingBox3dTool_Name"), i => Distance3dPoint3dOrientedBoundingBox3dToolAdd(i) },
                { LanguageManage.GetString("PointCloudSaveTool_Name"), i => PointCloudSaveToolAdd(i) },
                { LanguageManage.GetString("Distance3dSphere3dSphere3dTool_Name"), i => Distance3dSphere3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Distance3dPoint3dBoundingBox3dTool_Name"), i => Distance3dPoint3dBoundingBox3dToolAdd(i) },
                { LanguageManage.GetString("Angle3dLine3dLine3dTool_Name"), i => Angle3dLine3dLine3dToolAdd(i) },
                { LanguageManage.GetString("Angle3dLine3Plane3dTool_Name"), i => Angle3dLine3Plane3dToolAdd(i) },
                { LanguageManage.GetString("Angle3dPlane3dPlane3dTool_Name"), i => Angle3dPlane3dPlane3dToolAdd(i) },
                { LanguageManage.GetString("Intersect3dLine3dSphere3dTool_Name"), i => Intersect3dLine3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("Intersect3dLine3dLine3dTool_Name"), i => Intersect3dLine3dLine3dToolAdd(i) },
                { LanguageManage.GetString("Intersect3dLine3dPlane3dTool_Name"), i => Intersect3dLine3dPlane3dToolAdd(i) },
                { LanguageManage.GetString("Intersect3dPlane3dPlane3dTool_Name"), i => Intersect3dPlane3dPlane3dToolAdd(i) },
                { LanguageManage.GetString("Intersect3dPlane3dCylinder3dTool_Name"), i => Intersect3dPlane3dCylinder3dToolAdd(i) },
                { LanguageManage.GetString("MathExpressionTool_Name"), i => MathExpressionToolAdd(i) },
                { LanguageManage.GetString("Intersect3dPlane3dSphere3dTool_Name"), i => Intersect3dPlane3dSphere3dToolAdd(i) },
                { LanguageManage.GetString("OrthographicProjectionTool_Name"), i => OrthographicProjectionToolAdd(i) },
                { LanguageManage.GetString("ImageLoadTool_Name"), i=> ImageLoadToolAdd(i) }
            };


        }


        #region 工具栏
        /// <summary>
        /// Every adder in this region follows one pattern: create a new tool and insert it into the
        /// current page at index i. With the null-conditional call, nothing after ?. is evaluated
        /// when CurrentPageViewModel is null, so no tool object is even constructed.
        /// </summary>
        private void ImageLoadToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new ImageLoadTool(), i);
        }

        /// <summary>
        /// Reached through the OrthographicProjectionTool_Name key, the first leaf of the depth
        /// sub-folder.
        /// </summary>
        private void OrthographicProjectionToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new OrthographicProjectionTool(), i);
        }

        private void Intersect3dPlane3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dPlane3dSphere3dTool(), i);
        }

        /// <summary>
        /// Backs the top-level MathExpressionTool_Name entry.
        /// </summary>
        private void MathExpressionToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new MathExpressionTool(), i);
        }

        /// <summary>
        /// The adders in this region are listed in no particular order; the map alone ties each
        /// name to its method.
        /// </summary>
        private void Intersect3dPlane3dCylinder3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dPlane3dCylinder3dTool(), i);
        }

        private void Intersect3dPlane3dPlane3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dPlane3dPlane3dTool(), i);
        }

        private void Intersect3dLine3dPlane3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dLine3dPlane3dTool(), i);
        }

        private void Intersect3dLine3dLine3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dLine3dLine3dTool(), i);
        }

        private void Angle3dPlane3dPlane3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Angle3dPlane3dPlane3dTool(), i);
        }

        private void Angle3dLine3Plane3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Angle3dLine3Plane3dTool(), i);
        }

        private void Intersect3dLine3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Intersect3dLine3dSphere3dTool(), i);
        }

        /// <summary>
        /// Each call creates a separate instance, so adding the same entry twice puts two
        /// independent tools on the page.
        /// </summary>
        private void Angle3dLine3dLine3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Angle3dLine3dLine3dTool(), i);
        }

        private void Distance3dPoint3dBoundingBox3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dBoundingBox3dTool(), i);
        }

        private void Distance3dSphere3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dSphere3dSphere3dTool(), i);
        }

        /// <summary>
        /// Reached from the point cloud sub-folder's save entry.
        /// </summary>
        private void PointCloudSaveToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudSaveTool(), i);
        }

        private void Distance3dLineSegment3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dLineSegment3dSphere3dTool(), i);
        }

        private void Distance3dPoint3dOrientedBoundingBox3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dOrientedBoundingBox3dTool(), i);
        }

        private void Distance3dPoint3dCylinder3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dCylinder3dTool(), i);
        }

        private void Distance3dPoint3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dSphere3dTool(), i);
        }

        private void Distance3dPoint3dLineSegment3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dLineSegment3dTool(), i);
        }

        private void Distance3dPlane3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPlane3dSphere3dTool(), i);
        }

        private void Distance3dPoint3dPoint3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dPoint3dTool(), i);
        }

        private void Distance3dLine3dSphere3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dLine3dSphere3dTool(), i);
        }

        private void Distance3dPoint3dPlane3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dPlane3dTool(), i);
        }

        private void Distance3dPoint3dLine3dToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Distance3dPoint3dLine3dTool(), i);
        }

        /// <summary>
        /// Backs Extract3dPlaneTool_Name in the extraction sub-folder.
        /// </summary>
        private void Extract3dPlaneToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Extract3dPlaneTool(), i);
        }

        private void PointCloudDownSampleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudDownSampleTool(), i);
        }

        private void Extract3dCylinderToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Extract3dCylinderTool(), i);
        }

        private void Extract3dSphereToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Extract3dSphereTool(), i);
        }

        private void PointCloudBoundingBoxToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudBoundingBoxTool(), i);
        }

        private void PointCloudPointRemoveToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudPointRemoveTool(), i);
        }

        private void PointCloudCropToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudCropTool(), i);
        }

        /// <summary>
        /// Backs DepthToPointCloudTool_Name, listed under the depth sub-folder although it creates
        /// point cloud data.
        /// </summary>
        private void DepthToPointCloudToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthToPointCloudTool(), i);
        }

        private void PointCloudMergeToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudMergeTool(), i);
        }

        private void PointCloudTransformToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudTransformTool(), i);
        }

        private void PointCloudLoadToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PointCloudLoadTool(), i);
        }

        private void Create3dRectangleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dRectangleTool(), i);
        }

        private void Create3dCylinderToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dCylinderTool(), i);
        }

        private void Create3dCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dCircleTool(), i);
        }

        private void Create3dSphereToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dSphereTool(), i);
        }

        /// <summary>
        /// Reached through the CreateOrientedBoundingBoxTool_Name key and, like the other adders,
        /// only inserts a new instance at i.
        /// </summary>
        private void CreateOrientedBoundingBoxTool(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateOrientedBoundingBoxTool(), i);
        }


        private void CreateBoundingBoxToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateBoundingBoxTool(), i);
        }


        private void Create3dPlaneToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dPlaneTool(), i);
        }


        private void Create3dLineSegmentToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dLineSegmentTool(), i);
        }


        private void Create3dLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new Create3dLineTool(), i);
        }


        /// <summary>
        /// Backs the depth sub-folder's plane estimator entry.
        /// </summary>
        private void DepthImagePlaneEstimatorToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthImagePlaneEstimatorTool(), i);
        }


        private void DepthImageVolumeCalculatorToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthImageVolumeCalculatorTool(), i);
        }


        private void DepthImageHeightCalculatorToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthImageHeightCalculatorTool(), i);
        }

        /// <summary>
        /// Top-level TcpClientTool_Name entry; the server counterpart follows.
        /// </summary>
        private void TcpClientToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new TcpClientTool(), i);
        }

        private void TcpServerToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new TcpServerTool(), i);
        }
        /// <summary>
        /// Backs CalibCheckerboardTool_Name in the 2D folder.
        /// </summary>
        private void CalibCheckerboardToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CalibCheckerboardTool(), i);
        }


        private void BlobToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new BlobTool(), i);
        }


        /// <summary>
        /// The PM2dTool_Name key leads here, and the instance created is a PM2dTool.
        /// </summary>
        private void PMAlignToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PM2dTool(), i);
        }

        /// <summary>
        /// The PMAlignTool_Name key leads here (PMAlignToolAdd above adds a PM2dTool).
        /// </summary>
        private void PMAlignToolToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PMAlignTool(), i);
        }


        /// <summary>
        /// Mapped from IntersectSegmentSegmentTool_Name; the method names in this group are used as
        /// they stand.
        /// </summary>
        private void IntersetSegmentSegmentToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectSegmentSegmentTool(), i);
        }

        private void IntersetSegmentCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectSegmentCircleTool(), i);
        }
        private void IntersetSegmentLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectSegmentLineTool(), i);
        }


        private void DistanceSegmentCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistanceSegmentCircleTool(), i);
        }
        private void DistanceSegmentSegmentToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistanceSegmentSegmentTool(), i);
        }
        private void DistanceSegmentLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistanceSegmentLineTool(), i);
        }
        private void DistancePointSegmentToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistancePointSegmentTool(), i);
        }
        private void DistancePointPointToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistancePointPointTool(), i);
        }


        /// <summary>
        /// Mapped from AnglePointPointTool_Name; it creates an AnglePointPointTool.
        /// </summary>
        private void CreateAnglePointPointToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new AnglePointPointTool(), i);
        }

        private void CreateSegmentToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateSegmentTool(), i);
        }
        private void CreateSegmentAvgSegsToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateSegmentAvgSegsTool(), i);
        }

        private void CreateCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateCircleTool(), i);
        }
        private void CreateLineBisectPointsToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateLineBisectPointsTool(), i);
        }
        private void CreateLineParallelToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateLineParallelTool(), i);
        }
        private void CreateLinePerpendicularToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateLinePerpendicularTool(), i);
        }

        /// <summary>
        /// Backs the first leaf of the 2D creation folder.
        /// </summary>
        private void CreateLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CreateLineTool(), i);
        }

        private void FitEllipseToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new FitEllipseTool(), i);
        }

        private void FitCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new FitCircleTool(), i);
        }

        private void FitLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new FitLineTool(), i);
        }

        private void DistancePointCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistancePointCircleTool(), i);
        }

        private void DistanceLineCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistanceLineCircleTool(), i);
        }

        private void DistanceCircleCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistanceCircleCircleTool(), i);
        }

        /// <summary>
        /// Find tools sit in tool7, which is attached to the 2D folder.
        /// </summary>
        private void FindCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new FindCircleTool(), i);
        }

        private void FindLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new FindLineTool(), i);
        }

        private void CaliperToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CaliperTool(), i);
        }

        /// <summary>
        /// Backs ImageSourceTool_Name, the first leaf of the 2D folder.
        /// </summary>
        private void ImageSourceToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new ImageSourceTool(), i);
        }

        /// <summary>
        /// Mapped from SetupHelperTool_Name; only an entry whose ToolTip equals that string can
        /// trigger it.
        /// </summary>
        private void SetupHelperToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new SetupHelperTool(), i);
        }

        private void IntersectCircleCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectCircleCircleTool(), i);
        }

        private void DepthSpeckleFilterToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthSpeckleFilterTool(), i);
        }

        private void DepthRenderToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DepthRenderTool(), i);
        }

        private void AngleLineLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new AngleLineLineTool(), i);
        }

        private void IntersectLineCircleToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectLineCircleTool(), i);
        }

        /// <summary>
        /// Mapped from IntersectLineLineTool_Name.
        /// </summary>
        private void IntersectLineLineToolToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new IntersectLineLineTool(), i);
        }

        private void DistancePointLineToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new DistancePointLineTool(), i);
        }

        private void BgBuilderToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new BgBuilderTool(), i);
        }

        private void PackageMeasureToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new PackageMeasureTool(), i);
        }
        /// <summary>
        /// Mapped from TcpTool_Name, a key separate from the TCP server and client entries.
        /// </summary>
        private void TcpToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new TcpTool(), i);
        }

        private void CSharpScriptToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CSharpScriptTool(), i);
        }

        private void ImageSaveToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new ImageSaveTool(), i);
        }

        private void ImageConvertToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new ImageConvertTool(), i);
        }

        private void CameraSourceToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new CameraSourceTool(), i);
        }

        /// <summary>
        /// Mapped from HandEyeCalibTool_Name, which ToolBoxInit lists in the map.
        /// </summary>
        private void HandEyeCalibToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new HandEyeCalibTool(), i);
        }

        private void MultiCamCalibToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new MultiCamCalibTool(), i);
        }

        private void MultiCamMergeToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new MultiCamMergeTool(), i);
        }
        #endregion

        /// <summary>
        /// Mapped from ToolBlockTool_Name: inserts a new, empty ToolBlock as one tool inside the
        /// current page's flow, so a block can contain nested blocks.
        /// </summary>
        private void AddToolBlock(int i)
        {
            CurrentPageViewModel?.AddTool(new ToolBlock(), i);
        }

        /// <summary>
        /// Backs the top-level StringTemplateTool_Name entry.
        /// </summary>
        private void StringTemplateToolAdd(int i)
        {
            CurrentPageViewModel?.AddTool(new StringTemplateTool(), i);
        }

        /// <summary>
        /// Called by the current page after it runs; the bool argument is not used. The refresh is
        /// queued through Global.var.UIInvoker because PropertyList must be changed on the UI
        /// thread. When UIInvoker is null, the ?. skips the call and the list keeps its old rows.
        /// </summary>
        private void OnToolPageRun(bool obj)
        {
            Global.var.UIInvoker?.Invoke(new Action(() =>
            {
                GetPropertyList();
            }));
        }

        /// <summary>
        /// 添加工具流程的连线
        /// </summary>
        /// <param name="connection"></param>
        public void OnAddToolConnection(ToolConnection connection)
        {
            // Adds a link between tool pins to the current page's flow. If there is no page or the
            // page has no ToolBlock, the connection is silently dropped.
            CurrentPageViewModel?.ToolBlock?.AddConnection(connection);
        }

        //获取属性列表
        public void GetPropertyList()
        {
            // Rebuilds PropertyList as a flat table of every pin on the current page. For each
            // tool it lists that tool's input pins, then its output pins. After all tools come the
            // block's own output pins and then its input pins. Worked count: one tool with two
            // inputs and one output in a block with one output and one input gives 2 + 1 + 1 + 1 =
            // 5 rows, in that order.
            Log.LogShow("GetPropertyList Start", LogLevel.Debug, true, false);
            // Clearing first means the list ends up empty, not stale, when there is no current
            // page or block.
            PropertyList.Clear();
            if (CurrentPageViewModel != null && CurrentPageViewModel.ToolBlock != null)
            {
                // Walks the tools in the order the block's Tools collection holds them, so row
                // order follows flow order.
                foreach (var item in CurrentPageViewModel.ToolBlock.Tools)
                {

                    foreach (var propTag in item.InputPins)
                    {
                        ToolViewModel propertyViewModel = new();
                        propertyViewModel.ToolName = item.Name;
                        propertyViewModel.PinName = propTag.Name;
                        // PropertyHolder resolves the pin's Path on this tool to read the live
                        // type and value.
                        PropertyHolder propertyHolder = new(item, propTag.Path);
                        if (propertyHolder != null)
                        {
                            // An unknown property type falls back to typeof(object), so PinType
                            // reads "System.Object" instead of being empty. A null value leaves
                            // PinValue null.
                            propertyViewModel.PinType = (propertyHolder.PropertyType ?? typeof(object)).ToString();
                            propertyViewModel.PinValue = propertyHolder.Value?.ToString();

                        }
                        
                        PropertyList.Add(propertyViewModel);
                    }
                    // Output rows for a tool always directly follow its input rows.
                    foreach (var propTag in item.OutputPins)
                    {
                        ToolViewModel propertyViewModel = new();
                        propertyViewModel.ToolName = item.Name;
                        propertyViewModel.PinName = propTag.Name;
                        PropertyHolder propertyHolder = new(item, propTag.Path);
                        if (propertyHolder != null)
                        {
                            propertyViewModel.PinType = (propertyHolder.PropertyType ?? typeof(object)).ToString();
                            propertyViewModel.PinValue = propertyHolder.Value?.ToString();
                        }

                       
                        PropertyList.Add(propertyViewModel);
                    }
                }
                // The block's own pins use the ToolBlock's name as ToolName, and outputs come
                // before inputs here, the reverse of the per-tool order.
                foreach (var item in CurrentPageViewModel.ToolBlock.OutputPins)
                {
                    ToolViewModel outputTag = new();
                    outputTag.ToolName = CurrentPageViewModel.ToolBlock.Name;
                    outputTag.PinName = item.Name;
                    // These pins have no PropertyHolder behind them; the block resolves value and
                    // type by path itself. There is no object fallback here, so PinType stays null
                    // when the type is unknown.
                    var value = CurrentPageViewModel.ToolBlock.GetValueForFakeProperty(item.Path);
                    outputTag.PinValue = value?.ToString();
                    outputTag.PinType = (CurrentPageViewModel.ToolBlock.GetTypeForFakeProperty(item.Path))?.ToString();
                    PropertyList.Add(outputTag);
                }
                // Block input rows come last in the table.
                foreach (var item in CurrentPageViewModel.ToolBlock.InputPins)
                {
                    ToolViewModel inputTag = new();
                    inputTag.ToolName = CurrentPageViewModel.ToolBlock.Name;
                    inputTag.PinName = item.Name;
                    var value = CurrentPageViewModel.ToolBlock.GetValueForFakeProperty(item.Path);
                    inputTag.PinType = (CurrentPageViewModel.ToolBlock.GetTypeForFakeProperty(item.Path))?.ToString();
                    inputTag.PinValue = value?.ToString();
                    PropertyList.Add(inputTag);
                }

            }
            // The end marker is logged even when the table was left empty.
            Log.LogShow("GetPropertyList End", LogLevel.Debug, true, false);
        }

        //选择文件
        private string GetOpenFilePath()
        {
            // Uses the WPF (Microsoft.Win32) dialog. The ShowDialog result is ignored: on cancel
            // FileName stays an empty string, which OpenProject treats as "no path chosen".
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "打开文件";
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            openFileDialog.RestoreDirectory = false;
            // Only project files with the .visionproj extension are offered.
            openFileDialog.Filter = "Vision++工程文件| *.visionproj";
            openFileDialog.ShowDialog();
            return openFileDialog.FileName;
        }

        /// <summary>
        /// Writes the ToolBlock field to the path in Project.ProjectFilePath. It returns false,
        /// with a log line, when there is no block or no path. Otherwise it returns true once
        /// Project.SaveProject returns; any exception from that call reaches the caller.
        /// </summary>
        public bool SaveProject()
        {
            Log.LogEventEnter("", "SaveProject");
            bool result = true;

            // Checks the field, not CurrentPageViewModel.ToolBlock, so after Clear saving fails
            // until the field is set again.
            if (ToolBlock == null)
            {
                Log.LogShow("保存失败:Tools为空！", LogLevel.Debug, true, false);
                return false;
            }

            // The path is never asked for here; it must already be set on Project.
            if (string.IsNullOrEmpty(Project.ProjectFilePath))
            {
                Log.LogShow("未选择保存路径！", LogLevel.Warning, true, false);
                return false;
            }
            else
            {
                // Reaching this line means both checks passed, so result is still true.
                Project.SaveProject(ToolBlock);
                return result;
            }
        }

        /// <summary>
        /// Asks the user for a file and loads it. Returns false with a null block when the dialog
        /// was cancelled or the file did not load as a ToolBlock. The loaded block comes back only
        /// through the out parameter; this method neither stores it in the ToolBlock field nor
        /// attaches it to a page.
        /// </summary>
        public bool OpenProject(out ToolBlock toolBlock)
        {
            bool result = true;
            // An empty string here means the dialog was closed without choosing a file.
            string path = GetOpenFilePath();
            if (string.IsNullOrEmpty(path))
            {
                Log.LogShow("未选择文件路径！", LogLevel.Warning, true, false);
                toolBlock = null;
                return false;
            }
            else
            {
                // A null result is the only failure signal checked; anything Project.OpenProject
                // throws reaches the caller.
                toolBlock = Project.OpenProject(path);
                if (toolBlock == null)
                {
                    Log.LogShow("工程文件不是有效的ToolBlock", LogLevel.Warning, true, false);
                    return false;
                }
                return result;
            }

        }

        /// <summary>
        /// Same checks and results as the dialog overload, but with a caller-supplied path. A null
        /// path takes the same "no path" branch as an empty one.
        /// </summary>
        public bool OpenProject(out ToolBlock toolBlock, string path)
        {
            bool result = true;
            if (string.IsNullOrEmpty(path))
            {
                Log.LogShow("未选择文件路径！", LogLevel.Warning, true, false);
                toolBlock = null;
                return false;
            }
            else
            {
                // The out parameter is still assigned here on the failure branch, so callers must
                // check the return value, not just the block.
                toolBlock = Project.OpenProject(path);
                if (toolBlock == null)
                {
                    Log.LogShow("工程文件不是有效的ToolBlock", LogLevel.Warning, true, false);
                    return false;
                }
                return result;
            }

        }

        /// <summary>
        /// Empties the property and log lists and releases the current block. The toolbox, tabs,
        /// page list and CurrentPageViewModel are left as they are.
        /// </summary>
        public void Clear()
        {
            PropertyList.Clear();
            LogList.Clear();

            // Dispose runs before the field is nulled, so the block's resources are released even
            // if other references to it remain.
            ToolBlock?.Dispose();
            ToolBlock = null;

        }

        //任务流属性界面点击按钮调用工具CLASS添加工具
        public void OnToolPageAddTool(ITool tool)
        {
            // Inserts a tool the caller built, always at index -1, the same index OnAddToolBox
            // resets entries to after an add.
            CurrentPageViewModel?.AddTool(tool, -1);
        }

        /// <summary>
        /// Null until ToolBoxInit runs; afterwards maps each localized leaf name to an adder that
        /// takes the insert index.
        /// </summary>
        private Dictionary<string, Action<int>> AddToolActionDictionary;

        /// <summary>
        /// No condition is checked, so MainWindowToolCommand never disables its entries.
        /// </summary>
        private bool CanExecuteForMainWindow(object param)
        {
            Log.LogEventEnter("", "CanExecuteForMainWindow");
            return true;
        }

        /// <summary>
        /// Runs when a toolbox entry is executed with itself as the parameter. Parameters of any
        /// other type are ignored, and so are entries whose ToolTip is null. Worked case: an entry
        /// whose ToolTip matches the FindLineTool_Name string and whose InsertIndex is 3 calls
        /// FindLineToolAdd(3), which inserts a new FindLineTool at 3 on the current page;
        /// InsertIndex then goes back to -1.
        /// </summary>
        private void OnAddToolBox(object obj)
        {
            if (obj is ToolBoxViewModel toolBoxViewModel)
            {
                // The ToolTip text is the lookup key, so it must equal the localized name used
                // when the map was built.
                if (null != toolBoxViewModel.ToolTip)
                {
                    // At least one tab must be open; otherwise the add is logged and dropped
                    // before the map is consulted.
                    if (TabItems.Count <= 0)
                    {
                        Log.LogShow("TabItems is null,Add Tool:" + toolBoxViewModel.ToolTip + " failed ", LogLevel.Info, true, false);
                        return;
                    }
                    // A name with no mapping is logged as a warning and ignored, so the indexer
                    // below never throws KeyNotFoundException.
                    if (AddToolActionDictionary is null || !AddToolActionDictionary.ContainsKey(toolBoxViewModel.ToolTip))
                    {
                        Log.LogShow("Tool: " + toolBoxViewModel.ToolTip + " does not exist or actionDictionary is null!!", LogLevel.Warning, false, false);
                        return;
                    }

                    // The entry's InsertIndex picks the position on the page; the adder then
                    // passes it on to CurrentPageViewModel.AddTool.
                    AddToolActionDictionary?[toolBoxViewModel.ToolTip](toolBoxViewModel.InsertIndex);
                    // The index is reset only after a successful dispatch, so a position set for
                    // one add does not carry over to the next click on this entry.
                    toolBoxViewModel.InsertIndex = -1;
                }
            }
        }
    }
}
