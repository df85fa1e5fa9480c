using HelixToolkit.SharpDX.Core;
using HelixToolkit.SharpDX.Core.Model;
using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.Wpf.SharpDX.Model;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using BraviLio.Common.WPF.UI;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Studio.ViewModel
{
    public class ToolPage3dViewModel : PointCloudBaseViewModel
    {
        public ObservableCollection<HelixBaseViewModel> GeometryViewModels { get; set; } = new ObservableCollection<HelixBaseViewModel>();
        public IEffectsManager EffectsManager { get => GetProperty<IEffectsManager>(); set => SetProperty(value); }
        public ToolPage3dViewModel() : base()
        {
            // The effects manager has to exist before the background is built, because the
            // gradient bitmap is created through it.
            EffectsManager = new CustomEffectsManager();
            Title = "";
            SubTitle = "";
            GeometryViewModels.Clear();
            // The gradient runs down a 128x128 bitmap from (0,0) to (0,128). Position 0 at the top
            // is RGB(10,100,150) and position 1 at the bottom is black.
            this.BackgroundTexture = EffectsManager.CreateLinearGradientBitmapStream(128, 128, Direct2DImageFormat.R8G8B8A8_UNorm, new SharpDX.Vector2(0, 0), new SharpDX.Vector2(0, 128),
                    new SharpDX.Direct2D1.GradientStop[]
                    {
                                new SharpDX.Direct2D1.GradientStop{ Color = Color.FromRgb(10,100,150).ToColor4(), Position=0 },
                                new SharpDX.Direct2D1.GradientStop{ Color = Colors.Black.ToColor4(), Position=1 },
                    });
        }
        public GeometryModel3D Get3DGeometry(HelixBaseViewModel model)
        {
            // The first matching type check wins, so a view model that fits several branches
            // always gets the draggable mesh.
            if (model is HelixBaseDraggableGeometryViewModel HBDGVM)
            {
                DraggableGeometryModel3D model3d = new DraggableGeometryModel3D() { DataContext = HBDGVM };
                // This overwrites any earlier material on the view model, so the bound material
                // always starts light gray.
                HBDGVM.Material = PhongMaterials.LightGray;
                BindingOperations.SetBinding(model3d, MeshGeometryModel3D.GeometryProperty, new Binding("Model") { Source = HBDGVM });
                BindingOperations.SetBinding(model3d, MaterialGeometryModel3D.MaterialProperty, new Binding("Material") { Source = HBDGVM });
                BindingOperations.SetBinding(model3d, MaterialGeometryModel3D.TransformProperty, new Binding("ModelTransform") { Source = HBDGVM });
                BindingOperations.SetBinding(model3d, MaterialGeometryModel3D.IsRenderingProperty, new Binding("IsRendering") { Source = HBDGVM });
                // The mesh ignores hit tests, so clicks in the viewport do not pick it.
                model3d.IsHitTestVisible = false;
                return model3d;
            }
            else if (model is HelixPointsViewModel HPVM)
            {
                // The color is written to the view model and also used as the model's initial
                // color. The Color binding then keeps the two in step.
                HPVM.Color = Colors.LightGray;
                // With FixedSize set, the 1x1 size is in screen units, so points keep the same
                // on-screen size at any zoom.
                PointGeometryModel3D model3d = new PointGeometryModel3D() { FixedSize = true, Size = new Size(1d, 1d), Color = HPVM.Color };
                BindingOperations.SetBinding(model3d, PointGeometryModel3D.GeometryProperty, new Binding("Points") { Source = HPVM });
                BindingOperations.SetBinding(model3d, MaterialGeometryModel3D.IsRenderingProperty, new Binding("IsRendering") { Source = HPVM });
                BindingOperations.SetBinding(model3d, PointGeometryModel3D.ColorProperty, new Binding("Color") { Source = HPVM });
                model3d.DataContext = HPVM;
                return model3d;
            }
            else if (model is LineGeometryViewModel LMGVM)
            {
                LMGVM.Color = Colors.White;
                LineGeometryModel3D model3d = new LineGeometryModel3D() { Smoothness = 2, Thickness = 2, DataContext = LMGVM, IsHitTestVisible = false, Color = LMGVM.Color };
                BindingOperations.SetBinding(model3d, LineGeometryModel3D.GeometryProperty, new Binding("LineModel") { Source = LMGVM });
                BindingOperations.SetBinding(model3d, LineGeometryModel3D.IsRenderingProperty, new Binding("IsRendering") { Source = LMGVM });
                BindingOperations.SetBinding(model3d, LineGeometryModel3D.ColorProperty, new Binding("Color") { Source = LMGVM });
                // The transform is bound only if the view model already has one when this runs. A
                // transform assigned later never reaches this line model.
                if (LMGVM.ModelTransform != null)
                {
                    BindingOperations.SetBinding(model3d, LineGeometryModel3D.TransformProperty, new Binding("ModelTransform") { Source = LMGVM });
                }
                model3d.DataContext = LMGVM;
                return model3d;
            }
            else
            {
                // Callers must handle null for view model types that no branch recognises.
                return null;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, and only then are the held view models disposed
            // and removed.
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (HelixBaseViewModel model in GeometryViewModels)
                {
                    model.Dispose();
                }
                GeometryViewModels?.Clear();
            }
        }
    }
}
