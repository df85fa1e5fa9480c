/*
 * The one place that knows which settings control a tool opens in, and the window it opens in:
 * the tool's own control where there is one, the script editor for a script tool and for a tool
 * block's own script, else the shared ToolSettingsView over the tool's settings view model (the
 * view model of this assembly whose constructor takes the tool) with its description: the list
 * behind each index property, and the first commit's sub-control where the view model holds one.
 * A tool without a settings view model opens no window. The window is built as
 * SetupHelperWindow.BtnCameraSetting_Click builds the camera's.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Core;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public static class ToolSettings
    {
        /// <summary>
        /// The settings control of the tool, or null when it has none; item is the tool's row
        /// (MathExpressionToolControl edits its pins there).
        /// </summary>
        public static FrameworkElement CreateControl(ITool tool, TreeItem item)
        {
            switch (tool)
            {
                case ImageConvertTool imageConvertTool: return new ImageConvertToolControl(imageConvertTool);
                case MathExpressionTool mathExpressionTool: return new MathExpressionToolControl(mathExpressionTool, item);
                case CalibCheckerboardTool calibCheckerboardTool: return new CalibCheckerboardToolControl(calibCheckerboardTool);
                case SetupHelperTool setupHelperTool: return new SetupHelperToolControl(setupHelperTool);
                case CameraSourceTool cameraSourceTool: return new CameraSourceToolControl(cameraSourceTool);
                case IScrpitTool scriptTool:
                    var script = new CSharpScriptControl(scriptTool);
                    script.SetDeleteVisibile(scriptTool.SupportRemoveCode ? Visibility.Visible : Visibility.Collapsed);
                    return script;
                case HandEyeCalibTool handEyeCalibTool: return new HandEyeCalibToolControl(handEyeCalibTool);
                // Opened from the Tools menu in their own windows.
                case MultiCamCalibTool: case MultiCamMergeTool: return null;
            }

            var viewModelType = typeof(ToolSettings).Assembly.GetTypes().FirstOrDefault(type => type.Namespace == typeof(TreeItem).Namespace
                && type.Name.EndsWith("ViewModel") && !type.Name.Contains("Result") && type.GetConstructor(new[] { tool.GetType() }) != null);
            if (viewModelType == null)
                return null;
            var viewModel = Activator.CreateInstance(viewModelType, tool);
            var view = new ToolSettingsView(tool, viewModel, Lists.GetValueOrDefault(tool.GetType().Name, ""));
            switch (viewModel)
            {
                case CaliperToolViewModel caliper: AddEdgeSettings(view, caliper.SetViewModel, tool); break;
                case FindLineViewModel findLine: AddEdgeSettings(view, findLine._CaliperToolSetViewModel, tool); break;
                case FindCircleToolViewModel findCircle: AddEdgeSettings(view, findCircle._CaliperToolSetViewModel, tool); break;
                case PMAlignToolViewModel pmAlign: AddTraining(view, pmAlign, (PM2dTool)tool); break;
            }
            if (tool is Tool3D)
            {
                var top = new Viewport3DTopControl();
                DockPanel.SetDock(top, Dock.Top);
                view.ResultPanel.Children.Insert(0, top);
            }
            JoinDisplay(view, viewModel, tool);
            return view;
        }

        /// <summary>
        /// The view model's list behind each index property, by tool.
        /// </summary>
        private static readonly Dictionary<string, string> Lists = new()
        {
            [nameof(BlobTool)] = "SegmentationMethodIndex=SegmentationMethodList Shape=RegionShapeList Polar_HardIndex=PolarList Polar_SoftIndex=PolarList "
                + "Polar_RelativeHardIndex=PolarList Polar_HardDynamicIndex=PolarList Polar_RelativeSoftIndex=PolarList Polar_PixelMappingIndex=PolarList Polar_SubtractImageIndex=PolarList",
            [nameof(CaliperTool)] = "RegionShapeIndex=RegionShapeList",
            [nameof(PM2dTool)] = "TrainRegionShapeIndex=RegionShapeList SearchRegionShapeIndex=RegionShapeList",
            [nameof(DepthImageVolumeCalculatorTool)] = "ROIModeIndex=ROIModeList",
            [nameof(DepthRenderTool)] = "ColorTypeIndex=ColorTypes RangeModeIndex=RegionModes",
            [nameof(ImageLoadTool)] = "ColorTypeIndex=ColorTypes RangeModeIndex=RegionModes",
            [nameof(ImageSourceTool)] = "ColorTypeIndex=ColorTypes RangeModeIndex=RegionModes",
            [nameof(Extract3dCylinderTool)] = "ExtractMethodTypeIndex=ExtractMethodTypeList",
            [nameof(Extract3dPlaneTool)] = "ExtractMethodTypeIndex=ExtractMethodTypeList",
            [nameof(Extract3dSphereTool)] = "ExtractMethodTypeIndex=ExtractMethodTypeList",
            [nameof(PointCloudDownSampleTool)] = "DownSampleMethodIndex=DownSampleMethodTypeList",
        };

        /// <summary>
        /// The caliper edge settings in the first commit's CaliperToolSetControl; what is set there
        /// goes to the tool's edge model (FindCircleTool keeps no pair width).
        /// </summary>
        private static void AddEdgeSettings(ToolSettingsView view, CaliperToolSetViewModel set, dynamic tool)
        {
            var control = new CaliperToolSetControl(set);
            ((Panel)control.Content).Children.Add(ToolSettingsView.CreateFields(set));
            view.Fields.Children.Add(control);
            set.PropertyChageAction = (name, value) =>
            {
                switch (name)
                {
                    case nameof(set.ContrastThreshold): tool.ContrastThreshold = set.ContrastThreshold; break;
                    case nameof(set.FilterHalfSizePixels): tool.FilterSize = set.FilterHalfSizePixels; break;
                    case nameof(set.ScoreThreshold): tool.ScoreThreshold = set.ScoreThreshold; break;
                    case nameof(set.EdgePolarity0): tool.ExpectedEdgeModel.Polarity1 = (int)set.EdgePolarity0; break;
                    case nameof(set.EdgePolarity1): tool.ExpectedEdgeModel.Polarity2 = (int)set.EdgePolarity1; break;
                    case nameof(set.IsSingleEdge): tool.ExpectedEdgeModel.SingleEdge = set.IsSingleEdge == EdgeType.SingleEdge; break;
                    case nameof(set.EdgePairWidth): if (!(tool is FindCircleTool)) tool.EdgePairWidth = set.EdgePairWidth; break;
                }
            };
        }

        /// <summary>
        /// The training region and anchor (PMAlignTrainControl) drawn over the image into the view
        /// model; the view model's ButtonClickCommand trains on the tool's input image.
        /// </summary>
        private static void AddTraining(ToolSettingsView view, PMAlignToolViewModel pmAlign, PM2dTool tool)
        {
            var train = new PMAlignTrainControl();
            train.Init(pmAlign.TrainOriginX, pmAlign.TrainOriginY, pmAlign.TrainRegionOriginX, pmAlign.TrainRegionOriginY, pmAlign.TrainRegionLengthX, pmAlign.TrainRegionLengthY, 0);
            train.OrthLine.DataChanged += (name, value) =>
            {
                if (name == "X") pmAlign.TrainOriginX = (double)value;
                else if (name == "Y") pmAlign.TrainOriginY = (double)value;
            };
            train.TrainRegionRectangle.DataChanged += (name, value) =>
            {
                if (name == "TopLeftX") pmAlign.TrainRegionOriginX = (int)(double)value;
                else if (name == "TopLeftY") pmAlign.TrainRegionOriginY = (int)(double)value;
                else if (name == "RectWidth") pmAlign.TrainRegionLengthX = (int)(double)value;
                else if (name == "RectHeight") pmAlign.TrainRegionLengthY = (int)(double)value;
            };
            view.ResultControl._Editor.AddControl(train);
            view.ResultControl._Editor.AddControl(train.OrthLine);
            view.ResultControl._Editor.AddControl(train.TrainRegionRectangle);
            view.CommandBindings.Add(new CommandBinding(pmAlign.ButtonClickCommand, (sender, e) =>
            {
                tool.FullTrainingImage = tool.InputImage;
                var (r, msg, _) = tool.Train();
                view.SetRunMessage(msg, r ? RunResult.Success : RunResult.Error);
            }));
        }

        /// <summary>
        /// Shows the tool's settings control in a modal window; false when the tool has none.
        /// </summary>
        public static bool ShowWindow(ITool tool, TreeItem item, Window owner)
        {
            var control = CreateControl(tool, item);
            if (control == null)
                return false;

            Window propertyWindow = new Window();
            propertyWindow.Width = ToolWindowSize.WindowWidth;
            propertyWindow.Height = ToolWindowSize.WindowHeight;
            propertyWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            propertyWindow.Content = control;
            // The toolbox names the block ToolBlockTool.
            propertyWindow.Title = LanguageManage.GetString((tool is ToolBlock ? "ToolBlockTool" : tool.GetType().Name) + "_Name");
            propertyWindow.Tag = tool.Identity;

            propertyWindow.Owner = owner;

            // The editor hands its text to the script only on Build; closing keeps the edits too.
            if (control is CSharpScriptControl script)
                propertyWindow.Closing += (sender, e) => script.UpdateCode();

            _ = propertyWindow.ShowDialog();
            return true;
        }

        /// <summary>
        /// Joins the view model's display toggles (a bool ShowX reported through PropertyChageAction)
        /// to the result drawing by one rule: a drawing component (a DragControl field of the result
        /// control) with a bool property of the toggle's name takes the value; else the part the name
        /// names is shown or hidden: a component, or a field or property of one, whose name without
        /// "_", "Input" and "Control" is the name without "Show" (ShowLineA: LineControlA). ShowParts
        /// gives the name to look for where the toggle's own name finds nothing. A Create* tool's line
        /// style goes below the settings (AddLineStyle).
        /// </summary>
        private static void JoinDisplay(ToolSettingsView view, object viewModel, ITool tool)
        {
            var result = view.ResultControl;
            if (result != null && viewModel is BraviLio.Common.WPF.Core.ObservableObjectAction toggles)
            {
                var components = result.GetType().GetFields().Where(field => typeof(DragControl).IsAssignableFrom(field.FieldType))
                    .Select(field => (field.Name, Control: (DragControl)field.GetValue(result))).Where(component => component.Control != null).ToList();
                toggles.PropertyChageAction += (name, value) =>
                {
                    if (value is not bool show || !name.StartsWith("Show", StringComparison.OrdinalIgnoreCase))
                        return;
                    var target = ShowParts.GetValueOrDefault(name, name);
                    foreach (var (_, control) in components)
                    {
                        var property = control.GetType().GetProperty(target);
                        if (property?.PropertyType == typeof(bool) && property.CanWrite)
                        {
                            property.SetValue(control, show);
                            return;
                        }
                    }
                    static string Bare(string member) => member.Replace("_", "").Replace("Input", "").Replace("Control", "");
                    var partName = Bare(target.StartsWith("Show", StringComparison.OrdinalIgnoreCase) ? target.Substring(4) : target);
                    bool Names(string member) => string.Equals(Bare(member), partName, StringComparison.OrdinalIgnoreCase);
                    const System.Reflection.BindingFlags members = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                    var part = components.Where(component => Names(component.Name)).Select(component => (object)component.Control)
                        .Concat(components.SelectMany(component => component.Control.GetType().GetFields(members).Where(field => Names(field.Name)).Select(field => field.GetValue(component.Control))))
                        .Concat(components.SelectMany(component => component.Control.GetType().GetProperties(members)
                            .Where(property => Names(property.Name) && property.GetIndexParameters().Length == 0).Select(property => property.GetValue(component.Control))))
                        .OfType<UIElement>().FirstOrDefault();
                    if (part != null)
                        part.Visibility = show ? Visibility.Visible : Visibility.Hidden;
                };
            }
            if (viewModel.GetType().GetField("_outputStyleViewModel")?.GetValue(viewModel) is OutputStyleViewModel style)
                AddLineStyle(view, style, tool);
        }

        /// <summary>
        /// The line style of a Create* tool's output (colour, thickness, dash) below the settings;
        /// what is set there goes to the tool's LineBrush, LineThickness and LineStyle, which the
        /// result control hands to its drawing, and the drawing is made again. The dash is written
        /// as the numbers apart by spaces, as in the style list, so that the view model finds it
        /// there again.
        /// </summary>
        private static void AddLineStyle(ToolSettingsView view, OutputStyleViewModel style, dynamic tool)
        {
            var fields = ToolSettingsView.CreateFields(style, "LineBrushIndex=ColorList LineStyleIndex=LineStyleList");
            foreach (var colors in fields.Children.OfType<DockPanel>().SelectMany(row => row.Children.OfType<ComboBox>()).Where(combo => combo.ItemsSource == style.ColorList))
                colors.DisplayMemberPath = nameof(ColorInfo.Key);
            view.Fields.Children.Add(fields);
            style.PropertyChageAction += (name, value) =>
            {
                switch (name)
                {
                    case nameof(style.LineBrush): tool.LineBrush = value.ToString(); break;
                    case nameof(style.LineThickness): tool.LineThickness = (int)value; break;
                    case nameof(style.LineStyle): tool.LineStyle = string.Join(" ", (System.Windows.Media.DoubleCollection)value); break;
                    default: return;
                }
                view.ResultControl?.UpdateResultInfo();
            };
        }

        /// <summary>
        /// The member a display toggle means where its own name names none (see JoinDisplay): a
        /// component's bool property or a part.
        /// </summary>
        private static readonly Dictionary<string, string> ShowParts = new()
        {
            ["ShowDistance"] = "ShowArrow",
            ["ShowConnection"] = "ShowArrow",
            ["ShowIntersectionPoint"] = "ShowIntersectPoint",
            ["ShowEdgesFond"] = "Show",
            ["ShowRegion"] = "InputRectangle",
            ["ShowSearchRegion"] = "InputRectangle",
            ["ShoWRegion"] = "SearchRegionRectangle",
            ["ShowExpectedLineSegment"] = "_segmentControl",
            // FindLineResultControl sets the result line's Visibility after each run.
            ["ShowBestFitLineSegment"] = "ShowLine",
        };
    }
}
