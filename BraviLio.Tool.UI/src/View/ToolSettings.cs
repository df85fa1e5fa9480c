/*
 * The one place that knows which settings control a tool opens in, and the window it opens in:
 * the tool's own control where there is one, the script editor for a script tool and for a tool
 * block's own script, else the shared ToolSettingsView over the tool's settings view model (the
 * view model of this assembly whose constructor takes the tool) with its description: the list
 * behind each index property, and the first commit's sub-control where the view model holds one;
 * the lists a run reads in tables, and the display toggles joined to the result drawing.
 * PMAlignTool, PointCloudLoadTool and FitEllipseTool, which have no view model, show their own
 * settings; the multi-camera tools open their own windows; any other tool without a settings
 * view model opens no window. The window is built as SetupHelperWindow.BtnCameraSetting_Click
 * builds the camera's.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
                // ShowWindow opens their own windows.
                case MultiCamCalibTool: case MultiCamMergeTool: return null;
            }

            var viewModelType = typeof(ToolSettings).Assembly.GetTypes().FirstOrDefault(type => type.Namespace == typeof(TreeItem).Namespace
                && type.Name.EndsWith("ViewModel") && !type.Name.Contains("Result") && type.GetConstructor(new[] { tool.GetType() }) != null);
            // Without a view model the view shows the tool's own settings.
            var viewModel = viewModelType != null ? Activator.CreateInstance(viewModelType, tool) : tool is PMAlignTool or PointCloudLoadTool or FitEllipseTool ? tool : null;
            if (viewModel == null)
                return null;
            var view = new ToolSettingsView(tool, viewModel, Lists.GetValueOrDefault(tool.GetType().Name, ""));
            switch (viewModel)
            {
                case CaliperToolViewModel caliper: AddEdgeSettings(view, caliper.SetViewModel, tool); break;
                case FindLineViewModel findLine: AddEdgeSettings(view, findLine._CaliperToolSetViewModel, tool); break;
                case FindCircleToolViewModel findCircle: AddEdgeSettings(view, findCircle._CaliperToolSetViewModel, tool); break;
                case PMAlignToolViewModel pmAlign:
                    var pm2d = (PM2dTool)tool;
                    AddTraining(view, view.ResultControl._Editor, pmAlign, pmAlign.ButtonClickCommand, () =>
                    {
                        pm2d.FullTrainingImage = pm2d.InputImage;
                        var (r, msg, _) = pm2d.Train();
                        return (r, msg);
                    });
                    break;
                case PMAlignTool pmAlignTool:
                    var train = new RoutedCommand();
                    view.Fields.Children.Add(new Button { Content = "Train", Command = train, Margin = new Thickness(2) });
                    AddTraining(view, AddImage(view, pmAlignTool, () => pmAlignTool.InputImage), pmAlignTool, train, () =>
                        pmAlignTool.InputImage == null ? (false, "输入图像为空") : pmAlignTool.CreatePattern(pmAlignTool.InputImage) ? (true, "Train Success") : (false, "Train Failed"));
                    break;
                case BlobToolViewModel blob: AddBlobLists(view, blob, (BlobTool)tool); break;
                case FitLineToolViewModel fitLine: AddPoints(view, fitLine._SetViewModel, points => ((FitLineTool)tool).Points = points); break;
                case FitCircleToolViewModel fitCircle: AddPoints(view, fitCircle._SetViewModel, points => ((FitCircleTool)tool).Points = points); break;
                case FitEllipseTool fitEllipse:
                    var set = new FitLineToolSetViewModel();
                    foreach (var point in fitEllipse.Points)
                        set.SetInfoList.Add(new FitLineToolSetInfo { X = point.X, Y = point.Y });
                    AddPoints(view, set, points => fitEllipse.Points = points);
                    break;
                case StringTemplateToolViewModel when item != null: AddParameters(view, (StringTemplateTool)tool, item); break;
                case ResetBackgroundToolViewModel resetBackground:
                    view.CommandBindings.Add(new CommandBinding(resetBackground.ButtonClickCommand, (sender, e) => ((BgBuilderTool)tool).ResetBg()));
                    break;
            }
            if (tool is Tool3D)
            {
                var top = new Viewport3DTopControl();
                DockPanel.SetDock(top, Dock.Top);
                view.ResultPanel.Children.Insert(0, top);
            }
            JoinDisplay(view, viewModel);
            if (viewModel.GetType().GetField("_outputStyleViewModel")?.GetValue(viewModel) is OutputStyleViewModel style)
                AddLineStyle(view, style, tool);
            return view;
        }

        /// <summary>
        /// The view model's list behind each index (or EnumInfo) property, by tool.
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
            [nameof(PointCloudPointRemoveTool)] = "RemoveMethodTypeIndex=RemoveMethodTypeList",
            [nameof(FitLineTool)] = "DistanceType=DistanceTypeList.Name",
        };

        /// <summary>
        /// The caliper edge settings in the first commit's CaliperToolSetControl; what is set there
        /// goes to the tool's edge model, the pair width as the pair's two positions (the width is
        /// also kept where the tool has EdgePairWidth, which its view model reads back).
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
                    case nameof(set.EdgePairWidth):
                        // 边缘对以中心对称：Position2 - Position1 为期望宽度
                        tool.ExpectedEdgeModel.Position1 = -set.EdgePairWidth / 2;
                        tool.ExpectedEdgeModel.Position2 = set.EdgePairWidth + tool.ExpectedEdgeModel.Position1;
                        if (!(tool is FindCircleTool)) tool.EdgePairWidth = set.EdgePairWidth;
                        break;
                }
            };
        }

        /// <summary>
        /// The training region and anchor (PMAlignTrainControl) drawn over the image into the
        /// target's Train* settings (PM2dTool's view model, or PMAlignTool itself); the command
        /// trains on the tool's input image.
        /// </summary>
        private static void AddTraining(ToolSettingsView view, GraphicsEditor editor, object target, RoutedCommand command, Func<(bool, string)> trainOnInput)
        {
            double Get(string name) => Convert.ToDouble(target.GetType().GetProperty(name).GetValue(target));
            void Set(string name, object value)
            {
                var property = target.GetType().GetProperty(name);
                property.SetValue(target, property.PropertyType == typeof(int) ? (int)(double)value : value);
            }

            var train = new PMAlignTrainControl();
            train.Init(Get("TrainOriginX"), Get("TrainOriginY"), Get("TrainRegionOriginX"), Get("TrainRegionOriginY"), Get("TrainRegionLengthX"), Get("TrainRegionLengthY"), 0);
            train.OrthLine.DataChanged += (name, value) =>
            {
                if (name == "X") Set("TrainOriginX", value);
                else if (name == "Y") Set("TrainOriginY", value);
            };
            train.TrainRegionRectangle.DataChanged += (name, value) =>
            {
                if (name == "TopLeftX") Set("TrainRegionOriginX", value);
                else if (name == "TopLeftY") Set("TrainRegionOriginY", value);
                else if (name == "RectWidth") Set("TrainRegionLengthX", value);
                else if (name == "RectHeight") Set("TrainRegionLengthY", value);
            };
            editor.AddControl(train);
            editor.AddControl(train.OrthLine);
            editor.AddControl(train.TrainRegionRectangle);
            view.CommandBindings.Add(new CommandBinding(command, (sender, e) =>
            {
                var (r, msg) = trainOnInput();
                view.SetRunMessage(msg, r ? RunResult.Success : RunResult.Error);
            }));
        }

        /// <summary>
        /// For a tool the result factory has no control for: the image with an editor over it, in
        /// the view's result panel.
        /// </summary>
        private static GraphicsEditor AddImage(ToolSettingsView view, ITool tool, Func<VisionImage> image)
        {
            var control = new ImageControl(tool, image);
            view.ResultPanel.Children.Add(control);
            return control._Editor;
        }

        private class ImageControl : ToolResultControl
        {
            private readonly Func<VisionImage> _image;

            public ImageControl(ITool tool, Func<VisionImage> image) : base(tool)
            {
                _image = image;
                ShowImage(null, null);
            }

            public override void UpdateResultImage() => MainImage.Source = EditorImage(_image());

            public override void UpdateResultInfo()
            {
            }
        }

        /// <summary>
        /// A list the tool's run reads, edited in a table: Add hands on the index chosen among the
        /// choices (no choices: no choice box), Delete the selected row's index; edited gets the
        /// index of a changed row.
        /// </summary>
        private static void AddList(ToolSettingsView view, string caption, IEnumerable rows, IEnumerable choices, Action<int> add, Action<int> delete, Action<int> edited, params string[] columns)
        {
            var table = ToolSettingsView.CreateTable(rows, edited, columns);
            var choice = new ComboBox { ItemsSource = choices, SelectedIndex = 0, Width = 150 };
            var addButton = new Button { Content = "Add", Margin = new Thickness(2, 0, 0, 0) };
            addButton.Click += (sender, e) => add(choice.SelectedIndex);
            var deleteButton = new Button { Content = "Delete", Margin = new Thickness(2, 0, 0, 0) };
            deleteButton.Click += (sender, e) =>
            {
                if (table.SelectedIndex >= 0)
                    delete(table.SelectedIndex);
            };
            var bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
            if (choices != null)
                bar.Children.Add(choice);
            bar.Children.Add(addButton);
            bar.Children.Add(deleteButton);
            view.Fields.Children.Add(new TextBlock { Text = Application.Current?.TryFindResource(caption) as string ?? caption, Margin = new Thickness(2, 8, 2, 0) });
            view.Fields.Children.Add(bar);
            view.Fields.Children.Add(table);
        }

        /// <summary>
        /// Blob: the measures (with their filters) and the morphology steps the run computes, and
        /// the input image taken as the subtract mode's reference.
        /// </summary>
        private static void AddBlobLists(ToolSettingsView view, BlobToolViewModel blob, BlobTool tool)
        {
            var measures = blob._MSetViewModel;
            void RemoveFilter(int id)
            {
                int at = tool.Filterkeys.IndexOf(id);
                if (at < 0) return;
                tool.Filterkeys.RemoveAt(at);
                tool.Filtervalues.RemoveAt(at);
            }
            measures.PropertyChageAction = (name, value) =>
            {
                if (name == "Add") tool.Outputs.Add((int)value);
                else if (name == "Delete")
                {
                    int id = measures.SetInfoList[(int)value].ID;
                    tool.Outputs.Remove(id);
                    RemoveFilter(id);
                }
                else if (name == "SetFilter" && value is MeasurementSetInfo info)
                {
                    RemoveFilter(info.ID);
                    if (info.TypeIndex == 1)
                    {
                        tool.Filterkeys.Add(info.ID);
                        tool.Filtervalues.Add(new Size2f(info.MinValue, info.MaxValue));
                    }
                }
            };
            AddList(view, "Measurements", measures.SetInfoList, BraviLio.Common.WPF.Utility.Measurements, measures.Add, measures.Delete, measures.SetFilter,
                nameof(MeasurementSetInfo.Name), nameof(MeasurementSetInfo.TypeIndex), nameof(MeasurementSetInfo.MinValue), nameof(MeasurementSetInfo.MaxValue));
            AddList(view, "Morphology", blob.MorphologySelectList, blob.MorphologyList, index =>
            {
                blob.AddMorphology(index);
                tool.Morphs.Add(index);
            }, index =>
            {
                tool.Morphs.RemoveAt(index);
                blob.Delete(index);
            }, null, nameof(MorphologySelectInfo.Name));

            var standardImage = new Button { Content = nameof(blob.StandardImage), Margin = new Thickness(2) };
            standardImage.Click += (sender, e) => blob.StandardImage = tool.InputImage;
            view.Fields.Children.Add(standardImage);
        }

        /// <summary>
        /// The points a fit tool fits, written to the tool on each change.
        /// </summary>
        private static void AddPoints(ToolSettingsView view, FitLineToolSetViewModel set, Action<List<Point2d>> write)
        {
            AddList(view, "Points", set.SetInfoList, null, index =>
            {
                set.Add();
                write(set.Points);
            }, index =>
            {
                set.Delete(index);
                write(set.Points);
            }, index => write(set.Points), nameof(FitLineToolSetInfo.X), nameof(FitLineToolSetInfo.Y));
        }

        /// <summary>
        /// The template's parameters: each is an input pin of the chosen type on the tool and on
        /// its row, added and deleted as MathExpressionToolControl adds and deletes its inputs;
        /// the run formats the template with them in order.
        /// </summary>
        private static void AddParameters(ToolSettingsView view, StringTemplateTool tool, TreeItem item)
        {
            AddList(view, "Parameters", item.InputPins, item.SystemTypes.Select(type => type.Description).ToList(),
                index => MathExpressionToolControl.AddInPut(tool, item, item.SystemTypes[index].Type, tool.Parameters.Add), index =>
            {
                var result = MessageBox.Show(LanguageManage.GetString("StringTemplate_Delete_Message"), LanguageManage.GetString("StringTemplate_Delete_Title"), MessageBoxButton.YesNoCancel);
                if (result.Equals(MessageBoxResult.Yes))
                    item.DeleteCommand?.Execute(item.InputPins[index]);
            }, null, nameof(TreeItem.TextName));
        }

        /// <summary>
        /// Shows the tool's settings control in a modal window; false when the tool has none.
        /// </summary>
        public static bool ShowWindow(ITool tool, TreeItem item, Window owner)
        {
            // The multi-camera tools open their own windows, on the block's tool.
            Window propertyWindow = tool switch { MultiCamCalibTool calib => new MultiCamCalibWindow(calib), MultiCamMergeTool merge => new MultiCamMergeWindow(merge), _ => null };
            if (propertyWindow == null)
            {
                var control = CreateControl(tool, item);
                if (control == null)
                    return false;
                propertyWindow = new Window { Content = control };
                // The editor hands its text to the script only on Build; closing keeps the edits too.
                if (control is CSharpScriptControl script)
                    propertyWindow.Closing += (sender, e) => script.UpdateCode();
            }
            propertyWindow.Width = ToolWindowSize.WindowWidth;
            propertyWindow.Height = ToolWindowSize.WindowHeight;
            propertyWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The toolbox names the block ToolBlockTool.
            propertyWindow.Title = LanguageManage.GetString((tool is ToolBlock ? "ToolBlockTool" : tool.GetType().Name) + "_Name");
            propertyWindow.Tag = tool.Identity;

            propertyWindow.Owner = owner;

            _ = propertyWindow.ShowDialog();
            return true;
        }

        /// <summary>
        /// Joins the view model's display toggles (a bool ShowX reported through PropertyChageAction)
        /// to the result drawing by one rule: a drawing component (a DragControl field of the result
        /// control) with a bool property of the toggle's name takes the value; else the part the name
        /// names is shown or hidden: a component, or a field or property of one, whose name without
        /// "_", "Input" and "Control" is the name without "Show" (ShowLineA: LineControlA). ShowParts
        /// gives the name to look for where the toggle's own name finds nothing.
        /// </summary>
        private static void JoinDisplay(ToolSettingsView view, object viewModel)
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
                    const BindingFlags members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                    var part = components.Where(component => Names(component.Name)).Select(component => (object)component.Control)
                        .Concat(components.SelectMany(component => component.Control.GetType().GetFields(members).Where(field => Names(field.Name)).Select(field => field.GetValue(component.Control))))
                        .Concat(components.SelectMany(component => component.Control.GetType().GetProperties(members)
                            .Where(property => Names(property.Name) && property.GetIndexParameters().Length == 0).Select(property => property.GetValue(component.Control))))
                        .OfType<UIElement>().FirstOrDefault();
                    if (part != null)
                        part.Visibility = show ? Visibility.Visible : Visibility.Hidden;
                };
            }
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
            view.Fields.Children.Add(ToolSettingsView.CreateFields(style, "LineBrushIndex=ColorList.Key LineStyleIndex=LineStyleList"));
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
