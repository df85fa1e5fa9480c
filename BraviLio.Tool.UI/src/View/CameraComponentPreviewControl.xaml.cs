/*
 * Shows a camera image that can be zoomed with the mouse wheel and dragged while zoomed, and
 * reports values under the cursor through CameraComponentPreviewViewModel. Zoom and pan act on the
 * ScaleTransform and TranslateTransform taken from the ImageTransformResource group in the Loaded
 * handler, so zoom, pan and reset do nothing before Loaded has run. Pointer positions on the image
 * rectangle are mapped back through those transforms to unzoomed coordinates and passed to the
 * view model together with ImageGrid's actual size. InitEditor overlays a GraphicsEditor holding
 * one four-point rectangle, and InitFooter makes the footer show only while the pointer is over a
 * loaded image.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using BraviLio.Core;
using BraviLio.Tool.UI.Components;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraComponentPreviewView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraComponentPreviewControl : CameraToolStreamPreviewControl
    {
        /// <summary>
        /// Created by InitEditor and null until then.
        /// </summary>
        public GraphicsEditor Editor;

        private RectangleControl_4Points _rectControl = null;

        public RectangleControl_4Points RectControl
        {
            get { return _rectControl; }
        }

        private CameraComponentPreviewViewModel _viewModel = null;

        public CameraComponentPreviewViewModel ViewModel
        {
            get { return _viewModel; }
            // A null assignment is ignored, so the previous view model and DataContext stay in
            // place.
            set
            {
                if (value != null)
                {
                    _viewModel = value;
                    DataContext = _viewModel;
                }
            }
        }

        public CameraComponentPreviewControl()
        {
            InitializeComponent();
            // The footer starts hidden; the mouse-enter handler wired by InitFooter shows it.
            FooterPanel.Visibility = Visibility.Collapsed;

            this.Loaded += CameraComponentPreviewControl_Loaded;
        }

        private void CameraComponentPreviewControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes this setup run once per instance, and SizeChanged and Unloaded
            // are attached only here.
            this.Loaded -= CameraComponentPreviewControl_Loaded;
            this.SizeChanged += CameraComponentPreviewControl_SizeChanged;
            this.Unloaded += CameraComponentPreviewControl_Unloaded;

            SetViewLayout(BraviLio.Camera.EnCameraState.Init);

            // The group's first child is taken as the scale and the second as the translation. If
            // either cast fails, that field stays null, and zoom, pan and reset are disabled.
            TransformGroup tg = MainPanel.FindResource("ImageTransformResource") as TransformGroup;

            if (tg != null)
            {
                scale = tg.Children[0] as ScaleTransform;
                translate = tg.Children[1] as TranslateTransform;
            }

        }

        private void CameraComponentPreviewControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.SizeChanged -= CameraComponentPreviewControl_SizeChanged;
            this.Unloaded -= CameraComponentPreviewControl_Unloaded;
        }

        private void CameraComponentPreviewControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

        public void InitEditor(Rect2d rect)
        {
            // Each call builds a new editor, adds it to ImageGrid, and replaces the Editor and
            // RectControl references.
            Editor = new GraphicsEditor();
            _rectControl = new RectangleControl_4Points(rect);

            Editor.AddControl(_rectControl);
            ImageGrid.Children.Add(Editor);
            // Through these bindings, the editor's size follows ImageGrid's actual width and
            // height.
            BindingWidthPeoperty(Editor, "ImageGrid");
            BindingHeightPeoperty(Editor, "ImageGrid");

            // The editor is not hit-testable, so mouse input goes to the elements beneath it.
            Editor.IsHitTestVisible = false;
        }

        public void InitFooter()
        {
            MasterImage.MouseEnter += ImageGrid_MouseEnter;
            MasterImage.MouseLeave += ImageGrid_MouseLeave;
        }

        public void UpdateFooterAll()
        {
            // Uses the last unzoomed point recorded by MasterImage_MouseMove, which stays at (0,0)
            // until the pointer has moved over the image.
            if (_viewModel != null &&
                Img.ActualWidth > 0 && Img.ActualHeight > 0)
                _viewModel.GetDepthAll(_lastMoveMousePoint.X,
                                        _lastMoveMousePoint.Y,
                                        ImageGrid.ActualWidth,
                                        ImageGrid.ActualHeight);
        }

        public void UpdateFooterMouse(double x, double y)
        {
            // Skips the query until Img has been laid out with a nonzero size.
            if (Img.ActualWidth > 0 && Img.ActualHeight > 0)
                _viewModel?.GetDepth(x, y, ImageGrid.ActualWidth, ImageGrid.ActualHeight);
        }

        private void ImageGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Img.Source != null)
                FooterPanel.Visibility = Visibility.Visible;
        }

        private void ImageGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Img.Source != null)
                FooterPanel.Visibility = Visibility.Collapsed;
        }

        public void UpdateFooterInfo()
        {
        }

        public void BindingHeightPeoperty(FrameworkElement target, string sourceName)
        {
            System.Windows.Data.Binding temporaryBinding = new System.Windows.Data.Binding();
            temporaryBinding.ElementName = sourceName;
            temporaryBinding.Path = new PropertyPath(FrameworkElement.ActualHeightProperty);
            // IsAsync has WPF retrieve the source value off the UI thread.
            temporaryBinding.IsAsync = true;
            target.SetBinding(FrameworkElement.HeightProperty, temporaryBinding);
        }

        public void BindingWidthPeoperty(FrameworkElement target, string sourceName)
        {
            System.Windows.Data.Binding temporaryBinding = new System.Windows.Data.Binding();
            temporaryBinding.ElementName = sourceName;
            temporaryBinding.Path = new PropertyPath(FrameworkElement.ActualWidthProperty);
            temporaryBinding.IsAsync = true;
            target.SetBinding(FrameworkElement.WidthProperty, temporaryBinding);
        }

        private void ExportImagePNG()
        {
            this.ExportSnapshot("PNG文件|*.png");
        }

        /// <summary>
        /// Overrides the base class's save hook. The save is passed to the DataContext's view model
        /// and is skipped when DataContext is not a CameraComponentPreviewViewModel.
        /// </summary>
        protected override void SaveSnapshot(string filePath)
        {
            (this.DataContext as CameraComponentPreviewViewModel)?.SaveSnapshot(filePath);
        }

        private void Button_Save_Click(object sender, RoutedEventArgs e)
        {
            ExportImagePNG();
        }

        public void SetViewLayout(BraviLio.Camera.EnCameraState state)
        {
            // Stopped sets BarSizeSetted and Init clears it; any other state leaves the flag as it
            // is.
            if (BraviLio.Camera.EnCameraState.Stopped == state)
            {
                this.BarSizeSetted = true;
            }
            else if (BraviLio.Camera.EnCameraState.Init == state)
            {
                this.BarSizeSetted = false;
            }
        }

        public bool BarSizeSetted = false;

        public void ResetView()
        {
            if (scale != null && translate != null)
            {
                // Returns to 1:1 with no offset, the same state the wheel handler reaches when
                // zoomed fully out.
                scale.ScaleX = scale.ScaleY = 1;
                translate.X = translate.Y = 0;
            }
        }

        private bool m_IsMouseLeftButtonDown = false;
        private ScaleTransform scale = null;
        private TranslateTransform translate = null;
        private System.Windows.Point m_PreviousMousePoint;
        private System.Windows.Point _lastMoveMousePoint;

        private void MasterImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Img.Source == null)
                return;

            Rectangle rectangle = sender as Rectangle;
            if (rectangle == null)
                return;

            // Releases the capture taken in the mouse-down handler and clears the drag flag.
            rectangle.ReleaseMouseCapture();
            m_IsMouseLeftButtonDown = false;
        }

        private void MasterImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Img.Source == null)
                return;

            Rectangle rectangle = sender as Rectangle;
            if (rectangle == null)
                return;

            // Capturing keeps move and up events coming to the rectangle even if the pointer
            // leaves it mid-drag. The press point becomes the reference for the first pan step.
            rectangle.CaptureMouse();
            m_IsMouseLeftButtonDown = true;

            m_PreviousMousePoint = e.GetPosition(rectangle);
        }

        private void MasterImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (Img.Source == null)
                return;

            Rectangle rectangle = sender as Rectangle;

            if (rectangle == null)
                return;

            if (scale != null && translate != null)
            {
                var getPoint = e.GetPosition(rectangle);

                // Maps the pointer back to unzoomed coordinates. With translate (-100,-50) and
                // scale 2, a position of (300,200) becomes (400,250) and then (200,125).
                getPoint.X -= translate.X;
                getPoint.Y -= translate.Y;

                if (scale.ScaleX != 1 || scale.ScaleY != 1)
                {
                    getPoint.X /= scale.ScaleX;
                    getPoint.Y /= scale.ScaleY;
                }

                _lastMoveMousePoint = getPoint;

                UpdateFooterMouse(getPoint.X, getPoint.Y);

                // Panning needs both scales to differ from 1. Because the wheel handler keeps the
                // scales equal and at least 1, this happens only while zoomed in.
                if (m_IsMouseLeftButtonDown && (scale.ScaleX != 1 && scale.ScaleY != 1))
                {
                    DoImageMove(rectangle, e);
                }
            }
        }

        private void DoImageMove(Rectangle rectangle, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (translate != null)
            {
                System.Windows.Point p = e.GetPosition(rectangle);

                // Adds the distance moved since the previous event, then makes this position the
                // reference for the next move.
                translate.X = translate.X + (p.X - m_PreviousMousePoint.X);
                translate.Y = translate.Y + (p.Y - m_PreviousMousePoint.Y);

                m_PreviousMousePoint = p;
            }
        }

        private void MasterImage_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (scale != null && translate != null)
            {
                // A standard wheel notch of 120 changes both axes by 0.12 together.
                scale.ScaleX += (e.Delta * 0.001);
                scale.ScaleY += (e.Delta * 0.001);

                // The scale never drops below 1: at 1.06, a notch down gives 0.94, which is raised
                // to 1.
                if ((scale.ScaleX < 1) || (scale.ScaleY < 1))
                {
                    scale.ScaleX = scale.ScaleY = 1;
                }

                // At exactly 1 the offset is cleared, so zooming out fully puts the image back in
                // its original position.
                if (scale.ScaleX == 1)
                {
                    translate.X = translate.Y = 0;
                }
            }
        }
    }
}
