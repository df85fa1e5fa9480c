/*
 * Holds fifteen bindable double values that describe a bounding box result: three Euler angles,
 * three translation components, three size extents, and the minimum and maximum corner on each
 * axis. Each property only reads and writes its own value through the base class's GetProperty and
 * SetProperty. No setter here touches a tool object or any other property, so values stay exactly
 * as last assigned and the class does nothing to keep them consistent; for example, MaxX is never
 * compared with MinX, and SizeWidth is never compared with their difference.
 */
namespace BraviLio.Tool.UI.ViewModel
{
    public class PointCloudBoundingBoxToolResultInfoViewModel : BraviLio.Common.WPF.Core.ObservableObject
    {

        /// <summary>
        /// The Euler values sit beside the translation below, matching how a box pose is split into
        /// Pose.Euler and Pose.Translation elsewhere in this namespace. This class does no unit
        /// conversion, so a binding shows whatever unit the caller assigned.
        /// </summary>
        public double EulerX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double EulerY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double EulerZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double TranslationZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }


        /// <summary>
        /// Width, height and depth are stored independently of MinX through MaxZ; a caller that
        /// fills both sets is the one that decides whether they agree.
        /// </summary>
        public double SizeWidth
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double SizeHeight
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double SizeDepth
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }


        /// <summary>
        /// MinX, MinY and MinZ pair with MaxX, MaxY and MaxZ as opposite corners of an axis-aligned
        /// box. For corners (0, 2, -1) and (4, 6, 1) the matching extents would be 4, 4 and 2, but
        /// nothing here derives one set from the other.
        /// </summary>
        public double MinX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double MinY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double MinZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double MaxX
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double MaxY
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }

        public double MaxZ
        {
            get
            {
                return GetProperty<double>();
            }
            set
            {
                SetProperty<double>(value);
            }
        }


    }
}
