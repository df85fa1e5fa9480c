/*
 * Holds a handle to a native point cloud and mirrors its points and colours into managed arrays
 * that are fetched lazily and cached. Translate, Scale and Rotate change the native data in place
 * and set dirtied flags, so the next read of the cached points fetches again. Crop and Append
 * instead return a new instance that takes ownership of a freshly created native cloud. Every
 * public member checks the handle first and throws once the instance is disposed. Serialization
 * copies the arrays out and rebuilds a native cloud from them.
 */
using System;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke;
using System.Runtime.Serialization;


namespace BraviLio.Core
{
    [Serializable]
    public class PointCloud : ISerializable, IDisposable
    {
        /// <summary>
        /// Native handle owned by this instance; zero means there is no cloud, and ThrowIfDisposed
        /// treats that the same as disposed.
        /// </summary>
        private nint _pointCloudPtr;
        private bool disposedValue;
        private VisionPoint3f[] _points;
        private VisionColor3b[] _colors;

        /// <summary>
        /// Opaque object kept alongside the cloud; this class never reads it and only clears it on
        /// Dispose, while the transform methods set TrickyPointsDataIsDirtied to show that it is
        /// out of date.
        /// </summary>
        private object _trickyPointsData;
        public object TrickyPointsData
        {
            get
            {
                ThrowIfDisposed();
                return _trickyPointsData;
            }
            set
            {
                ThrowIfDisposed();
                _trickyPointsData = value;
            }
        }

        private bool _trickyPointsDataIsDirtied;
        public bool TrickyPointsDataIsDirtied
        {
            get
            {
                ThrowIfDisposed();
                return _trickyPointsDataIsDirtied;
            }
            set
            {
                ThrowIfDisposed();
                _trickyPointsDataIsDirtied = value;
            }
        }

        /// <summary>
        /// Set by Translate, Scale and Rotate so that Points fetches from native memory again;
        /// Colors has no such flag and is refreshed only when SetBGRColors clears _colors.
        /// </summary>
        private bool _inernalPointDataDirtied;
        public VisionPoint3f[] Points
        {
            get
            {
                ThrowIfDisposed();
                // Fetches only when nothing is cached or a transform has run; otherwise callers
                // get the same array instance, so writes into it do not reach the native cloud.
                if (_points == null || _inernalPointDataDirtied)
                {
                    _inernalPointDataDirtied = false;

                    // The size is queried first so the managed buffer can be allocated exactly
                    // before native code fills it; a size of zero or less gives an empty array and
                    // no native copy.
                    int size = NativeMethods.point_cloud_point_size(_pointCloudPtr);
                    if (size > 0)
                    {
                        _points = new VisionPoint3f[size];
                        NativeMethods.point_cloud_get_points(_pointCloudPtr, _points);
                    }
                    else
                    {
                        _points = Array.Empty<VisionPoint3f>();
                    }
                }
                return _points;
            }

        }


        public VisionColor3b[] Colors
        {
            get
            {
                ThrowIfDisposed();

                // Cached until SetBGRColors resets it; the colour count comes from the native
                // cloud and can differ from the point count, for example zero for a cloud without
                // colours.
                if (_colors == null)
                {
                    int size = NativeMethods.point_cloud_color_size(_pointCloudPtr);
                    if (size > 0)
                    {
                        _colors = new VisionColor3b[size];
                        NativeMethods.point_cloud_get_colors(_pointCloudPtr, _colors);
                    }
                    else
                    {
                        _colors = Array.Empty<VisionColor3b>();
                    }
                }
                return _colors;
            }
            
        }


        private const string PointsKey = "Points";
        private const string ColorsKey = "Colors";

        public PointCloud()
        {
            _pointCloudPtr = NativeMethods.point_cloud_new1();
        }

        /// <summary>
        /// With cloneData true the native cloud is copied and the caller keeps its pointer; with
        /// false this instance adopts the pointer and deletes it on Dispose, which is how Crop and
        /// Append hand over their results.
        /// </summary>
        public PointCloud(nint pointCloud, bool cloneData = true)
        {
            if (cloneData)
            {
                if(pointCloud == IntPtr.Zero)
                    throw new Exception("PointCloud is Null");
                _pointCloudPtr = NativeMethods.point_cloud_new2(pointCloud);

            }
            else
            {
                _pointCloudPtr = pointCloud;
            }
            
         

        }

        public BoundingBox3d BoundingBox()
        {
            ThrowIfDisposed();
            return NativeMethods.point_cloud_boundingbox(_pointCloudPtr).ToBoundingBox3d();
        }
        /// <summary>
        /// The normal is passed to native code as the constraint plane for the oriented box.
        /// </summary>
        public OrientedBoundingBox3d OrientedBoundingBox(Vec3d constraintPlaneNormal)
        {
            ThrowIfDisposed();
            return NativeMethods.point_cloud_oriented_boundingbox(_pointCloudPtr, new VisionVec3d(constraintPlaneNormal)).ToOrientedBoundingBox3d();
        }

        public void Translate(Vec3f translate)
        {
            ThrowIfDisposed();
            NativeMethods.point_cloud_translate(_pointCloudPtr, new VisionVec3f(translate));

            // Both flags are set after the native call so the cached points and TrickyPointsData
            // read as stale; the cached colours are left as they are.
            _inernalPointDataDirtied = true;
            TrickyPointsDataIsDirtied = true;
        }


        public void Scale(double scale, Point3f center)
        {
            ThrowIfDisposed();
            NativeMethods.point_cloud_scale(_pointCloudPtr, scale, new VisionPoint3f(center));
            _inernalPointDataDirtied = true;
            TrickyPointsDataIsDirtied = true;

        }

        public void Rotate(Mat33d rotation, Point3f center)
        {
            ThrowIfDisposed();
            NativeMethods.point_cloud_rotate(_pointCloudPtr, new VisionMat33d(rotation), new VisionPoint3f(center));

            _inernalPointDataDirtied = true;
            TrickyPointsDataIsDirtied = true;
        }

        /// <summary>
        /// The native crop returns a new cloud, which is adopted without copying; invert is
        /// forwarded to native code along with the box.
        /// </summary>
        public PointCloud Crop(BoundingBox3d box, bool invert = false)
        {

            ThrowIfDisposed();

            return new PointCloud(
                NativeMethods.point_cloud_crop_with_boundingbox(
                    _pointCloudPtr, 
                    new VisionBoundingBox3d(box),
                    invert), false
                );
        }

        public PointCloud Crop(OrientedBoundingBox3d box, bool invert = false)
        {
            ThrowIfDisposed();

            return new PointCloud(
                NativeMethods.point_cloud_crop_with_oriented_boundingbox(
                    _pointCloudPtr,
                    new VisionOrientedBoundingBox3d(box),
                    invert), false
                );
        }

        /// <summary>
        /// The native result is adopted by the returned instance, so this cloud and the argument
        /// keep their own handles and must each still be disposed.
        /// </summary>
        public PointCloud Append(PointCloud pointCloud)
        {
            ThrowIfDisposed();
          
            return new PointCloud(
                NativeMethods.point_cloud_append(
                    _pointCloudPtr,
                    pointCloud._pointCloudPtr
                    ), false
                );

            
        }

        /// <summary>
        /// Returns without change when the image has no native handle, is empty, or its pixel count
        /// differs from the point count; for example, a 640 by 480 image needs exactly 307200
        /// points.
        /// </summary>
        public void SetBGRColors(VisionImage img)
        {
            var nativeImage = img.NativeImage();
            if(nativeImage == IntPtr.Zero)
                return;

            if (img.Empty())
                return;

            ThrowIfDisposed();
            if (NativeMethods.point_cloud_point_size(_pointCloudPtr) != img.Width * img.Height)
                return;

            
            NativeMethods.point_cloud_set_bgr_colors(_pointCloudPtr, nativeImage);
            // Clearing the cache makes the next Colors read fetch the newly set colours.
            _colors = null;
        }

        /// <summary>
        /// The returned handle stays owned by this instance and is no longer valid after Dispose.
        /// </summary>
        public nint NativePointCloud()
        {
            ThrowIfDisposed();
            return _pointCloudPtr;
        }

        private void ThrowIfDisposed()
        {
            if (disposedValue || _pointCloudPtr == IntPtr.Zero)
                throw new Exception("PointCloud is Null");
        }

        /// <summary>
        /// Dispose and the finalizer share this cleanup; disposedValue turns a second call into a
        /// no-op, so the native cloud is deleted only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeMethods.point_cloud_delete(_pointCloudPtr);
                // A zero handle makes ThrowIfDisposed and GetObjectData treat the instance as
                // gone.
                _pointCloudPtr = IntPtr.Zero;
                _points = null;
                _trickyPointsData = null;
                _trickyPointsDataIsDirtied = false;
                disposedValue = true;
            }
        }

         ~PointCloud()
        {

             Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // GC.SuppressFinalize: Stops repeat execution by Finalizer
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A null or empty point array yields an empty native cloud and any colours are ignored;
        /// otherwise the points and any colours are passed with their own lengths to build the
        /// cloud.
        /// </summary>
        protected PointCloud(SerializationInfo info, StreamingContext context)
        {
            var points = (VisionPoint3f[])info.GetValue(PointsKey, typeof(VisionPoint3f[]));
            if (points == null || points.Length == 0)
            {
                _pointCloudPtr = NativeMethods.point_cloud_new1();                                    
                return;
            }
                
            
            var colors = (VisionColor3b[])info.GetValue(ColorsKey, typeof(VisionColor3b[]));
            if(colors != null)
                _pointCloudPtr = NativeMethods.point_cloud_new3(points, points.Length, colors, colors.Length);            
            else
                _pointCloudPtr = NativeMethods.point_cloud_new3(points, points.Length, null, 0);            
        }
         
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A disposed instance writes null for both keys, which the deserializing constructor
            // turns into an empty cloud.
            if (disposedValue || _pointCloudPtr == IntPtr.Zero)
            {
                info.AddValue(PointsKey, null, typeof(VisionPoint3f[]));
                info.AddValue(ColorsKey, null, typeof(VisionColor3b[]));
                return;
            }

            // Reading through the property fetches again when the points are dirtied, so the
            // serialized points match the native cloud after transforms.
            var points = Points;            
            if(points.Length > 0)
                info.AddValue(PointsKey, points, typeof(VisionPoint3f[]));
            else
                info.AddValue(PointsKey, null, typeof(VisionPoint3f[]));


            var colors = Colors;
            if (colors.Length > 0)
                info.AddValue(ColorsKey, colors, typeof(VisionColor3b[]));
            else
                info.AddValue(ColorsKey, null, typeof(VisionColor3b[]));
        }
    }
}
