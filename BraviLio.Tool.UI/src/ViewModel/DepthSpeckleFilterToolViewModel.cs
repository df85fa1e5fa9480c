/*
 * Binds the speckle filter's parameters to its tool and picks which parameter panel is enabled
 * from the tool's input image. Each setter writes into the tool first, then into the base class
 * store. The constructor copies the tool's current values through those setters, so they are
 * written back unchanged. It then sets the panel flags and creates the Add and Sub commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Tool.Common;

namespace BraviLio.Tool.UI.ViewModel
{
    public class DepthSpeckleFilterToolViewModel : BaseToolItemPage
    {
        private DepthSpeckleFilterTool _Tool;

        public ObservableCollection<ImageInfo> ImageList
            = new ObservableCollection<ImageInfo>();


        public DepthSpeckleFilterToolViewModel(DepthSpeckleFilterTool tool)
        {
            _Tool = tool;
            NewVal = _Tool.NewVal;

            // Both size properties start from the same tool field, and both setters write that
            // field, so whichever was set last decides the tool's value.
            MaxSpeckleSize2D = _Tool.MaxSpeckleSize;
            MaxSpeckleSize3D = _Tool.MaxSpeckleSize;

            MaxDiff = _Tool.MaxDiff;
            MaxDistance = _Tool.MaxDistance;

            Panel3DEnable = false;
            // With no image, or an empty one, the 2D panel is enabled. Otherwise it is enabled
            // only when the image format is the depth type.
            if (_Tool.InputImage == null
                || (_Tool.InputImage?.Empty() ?? false))
            {

                Panel2DEnable = true;
            }
            else
            {

                // The result of ImageFormat is cast to En_MatType. This branch runs only when
                // InputImage is non-null.
                En_MatType matType = (En_MatType)_Tool.InputImage?.ImageFormat();
                Panel2DEnable = matType == En_MatType.MatType_Depth;
            }
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
        }
        public bool Panel2DEnable
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        public bool Panel3DEnable
        {
            get { return GetProperty<bool>(); }
            set { SetProperty<bool>(value); }
        }

        public ImageSource DepthRenderImage
        {
            get { return GetProperty<ImageSource>(); }
            set { SetProperty<ImageSource>(value); }
        }
        /// <summary>
        /// mm
        /// </summary>
        public int NewVal { get => GetProperty<int>(); set { _Tool.NewVal = value; SetProperty<int>(value); } }

        /// <summary>
        /// 噪点最大面积
        /// </summary>
        public int MaxSpeckleSize2D
        {
            get { return GetProperty<int>(); }
            set { _Tool.MaxSpeckleSize = value; SetProperty<int>(value); }
        }

        /// <summary>
        /// 噪点最大面积
        /// </summary>
        public int MaxSpeckleSize3D
        {
            get { return GetProperty<int>(); }
            set { _Tool.MaxSpeckleSize = value; SetProperty<int>(value); }
        }

        /// <summary>
        /// 变化阈值
        /// </summary>
        public int MaxDiff
        {
            get { return GetProperty<int>(); }
            set { _Tool.MaxDiff = value; SetProperty<int>(value); }
        }

        public int MaxDistance
        {
            get { return GetProperty<int>(); }
            set { _Tool.MaxDistance = value; SetProperty<int>(value); }
        }

        public RoutedCommand AddCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty<RoutedCommand>(value); }
        }

        public RoutedCommand SubCommand
        {
            get { return GetProperty<RoutedCommand>(); }
            set { SetProperty<RoutedCommand>(value); }
        }


    }
}
