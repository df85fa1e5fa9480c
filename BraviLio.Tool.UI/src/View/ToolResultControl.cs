/*
 * Shared layout of the per-tool result controls the DefaultResultControlFactory builds, written
 * in code after CalibCheckerboardToolResultControl: the result image with the GraphicsEditor
 * (and its drawing components) sized over it, or a 3D viewport showing a Helix view model, and
 * below it the numbers of the tool's result-info view model. Redraws when the tool has run.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using HelixToolkit.Wpf.SharpDX;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    public abstract class ToolResultControl : BaseResultControl
    {
        protected Grid ImageGrid = new Grid();
        protected Image MainImage = new Image() { Stretch = Stretch.Uniform };
        protected Viewport3DX Viewport;
        protected WrapPanel InfoPanel = new WrapPanel();

        protected ToolResultControl(ITool tool)
        {
            var root = new DockPanel();
            DockPanel.SetDock(InfoPanel, Dock.Bottom);
            root.Children.Add(InfoPanel);
            root.Children.Add(ImageGrid);
            Content = root;
            NameScope.SetNameScope(this, new NameScope());
            Loaded += (s, e) =>
            {
                tool.RunCompleted += Tool_RunCompleted;
                UpdateResultImage();
                UpdateResultInfo();
            };
            Unloaded += (s, e) => tool.RunCompleted -= Tool_RunCompleted;
        }

        private void Tool_RunCompleted(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                UpdateResultImage();
                UpdateResultInfo();
            });
        }

        /// <summary>
        /// Shows the image bound to <paramref name="path"/> of the view model, with the editor and its drawings over it
        /// </summary>
        protected void ShowImage(object viewModel, string path, params DragControl[] drawings)
        {
            if (viewModel != null)
                MainImage.SetBinding(Image.SourceProperty, new Binding(path) { Source = viewModel });
            RegisterName("MainImage", MainImage);
            ImageGrid.Children.Add(MainImage);
            foreach (var drawing in drawings)
                _Editor.AddControl(drawing);
            ImageGrid.Children.Add(_Editor);
            BindingWidthPeoperty(_Editor, "MainImage");
            BindingHeightPeoperty(_Editor, "MainImage");
        }

        /// <summary>
        /// Sizes the editor to the image and returns the image to show
        /// </summary>
        protected BitmapSource EditorImage(VisionImage image)
        {
            if (image == null || image.Empty())
                return null;
            _Editor.ImageWidth = image.Width;
            _Editor.ImageHeight = image.Height;
            _Editor.ReDraw();
            return image.ToBitmapSource();
        }

        /// <summary>
        /// Shows the 3D view model in a viewport
        /// </summary>
        protected void ShowViewport(HelixBaseViewModel viewModel)
        {
            viewModel.EffectsManager = new CustomEffectsManager();
            Viewport = new Viewport3DX();
            Viewport.SetBinding(Viewport3DX.EffectsManagerProperty, new Binding("EffectsManager") { Source = viewModel });
            Viewport.SetBinding(Viewport3DX.CameraProperty, new Binding("Camera") { Source = viewModel });
            ImageGrid.Children.Add(Viewport);
        }

        protected void AddMesh(object viewModel, string geometry, string transform, Material material)
        {
            var model = new MeshGeometryModel3D() { Material = material };
            model.SetBinding(GeometryModel3D.GeometryProperty, new Binding(geometry) { Source = viewModel });
            if (transform != null)
                model.SetBinding(Element3D.TransformProperty, new Binding(transform) { Source = viewModel });
            Viewport.Items.Add(model);
        }

        protected void AddLine(object viewModel, string geometry, string color = null, string transform = null)
        {
            var model = new LineGeometryModel3D() { Color = Colors.Yellow };
            model.SetBinding(GeometryModel3D.GeometryProperty, new Binding(geometry) { Source = viewModel });
            if (transform != null)
                model.SetBinding(Element3D.TransformProperty, new Binding(transform) { Source = viewModel });
            if (color != null)
                model.SetBinding(LineGeometryModel3D.ColorProperty, new Binding(color) { Source = viewModel });
            Viewport.Items.Add(model);
        }

        protected void AddPoints(object viewModel, string geometry, string material)
        {
            var model = new PointMaterialGeometryModel3D();
            model.SetBinding(GeometryModel3D.GeometryProperty, new Binding(geometry) { Source = viewModel });
            model.SetBinding(MaterialGeometryModel3D.MaterialProperty, new Binding(material) { Source = viewModel });
            Viewport.Items.Add(model);
        }

        protected void AddPointsColored(object viewModel, string geometry, string color)
        {
            var model = new PointGeometryModel3D();
            model.SetBinding(GeometryModel3D.GeometryProperty, new Binding(geometry) { Source = viewModel });
            model.SetBinding(PointGeometryModel3D.ColorProperty, new Binding(color) { Source = viewModel });
            Viewport.Items.Add(model);
        }

        /// <summary>
        /// Writes the edits of a drawn point, line, segment or circle back into the tool's input
        /// </summary>
        protected static void EditPoint(CrossLineControl control, Func<Point2d> point)
        {
            control.DataChanged += (name, value) =>
            {
                if (point() == null) return;
                if (name == "X") point().X = (double)value;
                else if (name == "Y") point().Y = (double)value;
            };
        }

        protected static void EditLine(LineControl control, Func<Line2d> line)
        {
            control.DataChanged += (name, value) =>
            {
                if (line() == null) return;
                if (name == "X") line().Point.X = (double)value;
                else if (name == "Y") line().Point.Y = (double)value;
                else if (name == "Angle") line().Angle = (double)value;
            };
        }

        protected static void EditSegment(SegmentControl control, Func<LineSegment2d> segment)
        {
            control.DataChanged += (name, value) =>
            {
                if (segment() == null) return;
                if (name == "StartX") segment().StartPoint.X = (double)value;
                else if (name == "StartY") segment().StartPoint.Y = (double)value;
                else if (name == "EndX") segment().EndPoint.X = (double)value;
                else if (name == "EndY") segment().EndPoint.Y = (double)value;
            };
        }

        protected static void EditCircle(CircleControl control, Func<Circle2d> circle)
        {
            control.DataChanged += (name, value) =>
            {
                if (circle() == null) return;
                if (name == "PointX") circle().Center.X = (double)value;
                else if (name == "PointY") circle().Center.Y = (double)value;
                else if (name == "Radius") circle().Radius = (double)value;
            };
        }

        protected static void EditRRect(RectangleCenterRotateControl control, Func<RRect> rect)
        {
            control.DataChanged += (name, value) =>
            {
                if (rect() == null) return;
                if (name == "CenterX") rect().Center.X = (double)value;
                else if (name == "CenterY") rect().Center.Y = (double)value;
                else if (name == "RectWidth") rect().Size.Width = (double)value;
                else if (name == "RectHeight") rect().Size.Height = (double)value;
                else if (name == "Rotate") rect().Angle = (double)value;
            };
        }

        /// <summary>
        /// Lists the named numbers of the result-info view model under the image
        /// </summary>
        protected void ShowInfo(object infoViewModel, params string[] names)
        {
            foreach (var name in names)
            {
                var text = new TextBlock() { Margin = new Thickness(4, 2, 12, 2) };
                text.SetBinding(TextBlock.TextProperty, new Binding(name) { Source = infoViewModel, StringFormat = name + ": {0}" });
                InfoPanel.Children.Add(text);
            }
        }

        /// <summary>
        /// Lists the rows of a result-info view model in a table under the image
        /// </summary>
        protected void ShowInfoList(IEnumerable rows)
        {
            InfoPanel.Children.Add(new DataGrid() { ItemsSource = rows, IsReadOnly = true, MaxHeight = 200 });
        }
    }
}
