/*
 * Wraps a native image handle so it can be built, queried, serialized and released from managed
 * code. Each constructor gets a handle from one of the native image_new calls or takes a supplied
 * one. Every property and query passes that handle to a native function, and Dispose releases it.
 * For serialization, the size, format and pixel bytes are written out, and a new native image is
 * built from them when read back.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

using BraviLio.Camera;
using BraviLio.Internal;
using BraviLio.Internal.PInvoke; 

namespace BraviLio.Core;

[Serializable]
public class VisionImage : ISerializable, IDisposable
{
    /// <summary>
    /// Native handle used by every member; it is set to IntPtr.Zero after disposal.
    /// </summary>
    private IntPtr _imagePtr;
    /// <summary>
    /// Stops image_delete from running twice when Dispose and the finalizer both reach
    /// Dispose(bool).
    /// </summary>
    private bool disposedValue;

    public VisionImage()
    {
        _imagePtr = NativeMethods.image_new1();
    }

    public VisionImage(IntPtr image, bool appendix = true)
    {
        // With appendix true, a new handle is obtained through image_new2. With it false, the
        // given pointer becomes this object's handle, and Dispose will call image_delete on it.
        if (appendix)
        {
            _imagePtr = NativeMethods.image_new2(image);
        }
        else
        {
            _imagePtr = image;
        }
    }

    public VisionImage(VisionImage other)
    {
        _imagePtr = NativeMethods.image_new2(other._imagePtr);
    }

    public VisionImage(int width, int height, ImageType type, IntPtr nativeBuffer)
    {
        _imagePtr = NativeMethods.image_new3(width, height, (int)type, nativeBuffer);
    }

    public VisionImage(int width, int height, ImageType type, byte[] buffer)
    {
        // An empty array is rejected here because the empty case has no buffer to copy.
        if (buffer.Length == 0)
        {
            throw new ArgumentException("buffer length shouldn't be 0");
        }
        // Managed bytes are staged in unmanaged memory for image_new3, and that memory is freed as
        // soon as the call returns.
        IntPtr pData = Marshal.AllocHGlobal(buffer.Length);
        Marshal.Copy(buffer, 0, pData, buffer.Length);
        _imagePtr = NativeMethods.image_new3(width, height, (int)type, pData);
        Marshal.FreeHGlobal(pData);
    }

    [PinTypeAttribute(PinType.OutPut)]
    public int Width { get => NativeMethods.image_width(_imagePtr); }

    [PinTypeAttribute(PinType.OutPut)]
    public int Height { get => NativeMethods.image_height(_imagePtr); }

    public void SetCameraInfo(PerspectiveIntrinsic intrinsic, string camId = "", long timestamp = 0, Mat44d? extrinsic = null)
    {
        // A null extrinsic is replaced by a default-constructed Mat44d before it is converted for
        // the native call.
        extrinsic ??= new Mat44d();
        NativeMethods.image_set_perspective_camera_info(_imagePtr, camId, timestamp, intrinsic.Fx, intrinsic.Fy, intrinsic.Cx, intrinsic.Cy, intrinsic.IntrinsicWidth, intrinsic.IntrinsicHeight, new VisionMat44d(extrinsic));
    }

    public void SetCameraInfo(CameraOrthgonalParam orthgonalParam, string camId = "", long timestamp = 0, Mat44d? extrinsic = null)
    {
        extrinsic ??= new Mat44d();
        NativeMethods.image_set_orthgonal_param_camera_info(_imagePtr, camId, timestamp, new VisionSize2d(orthgonalParam.ScaleXY), new VisionPoint2d(orthgonalParam.Center), new VisionMat44d(extrinsic));
    }

    #region Vision.Image methods
    public IntPtr Data() { return NativeMethods.image_data(_imagePtr); }
    public long DataSize() { return NativeMethods.image_data_size(_imagePtr); }
    public bool Empty() { return NativeMethods.image_empty(_imagePtr); }
    public int ImageFormat() { return NativeMethods.image_format(_imagePtr); }
    public bool HasCameraInfo() { return NativeMethods.image_has_camera_info(_imagePtr); }
    public string? GetCameraID() 
    {
        // Returns null if the image has no camera info or if the perspective query returns a
        // nonzero status.
        if(HasCameraInfo())
        {
            VisionPerspectiveCameraInfo info = new();
            if(NativeMethods.image_get_perspective_camera_info(_imagePtr, ref info) == 0)
            {
                return info.ToPerspectiveCameraInfo().CameraID;
            }
        }
        return null;
    }
    public ImageType Imagetype() { return new ImageType(ImageFormat()); }
    public IntPtr NativeImage()
    {
        return _imagePtr;
    }
    public bool PixelCopyable() { return NativeMethods.image_pixel_copyable(_imagePtr); }
    public int Step() { return NativeMethods.image_step(_imagePtr); }
    #endregion

    public override string ToString()
    {
        int type = ImageFormat();
        ImageType imgType = new ImageType(type);
        return $"{Width}x{Height} {imgType}";
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            // Shared by Dispose and the finalizer, so the native image is released once whichever
            // path runs first.
            NativeMethods.image_delete(_imagePtr);
            _imagePtr = IntPtr.Zero;
            disposedValue = true;
        }
    }
    
    // override finalizer only if 'Dispose(bool disposing)' has code to free unmanaged resources
    ~VisionImage()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        // After an explicit Dispose, this keeps the finalizer from running again.
        GC.SuppressFinalize(this);
    }

    protected VisionImage(SerializationInfo info, StreamingContext context)
    {
        // Reset the property value using the GetValue method.
        int width = info.GetInt32("Width");
        int height = info.GetInt32("Height");
        int type = info.GetInt32("Type");
        byte[]? data = (byte[]?)info.GetValue("Data", typeof(byte[]));
        // A null or zero-length Data entry gives a default image from image_new1, so the stored
        // Width, Height and Type are not used.
        if (data == null || data.Length == 0)
        {
            _imagePtr = NativeMethods.image_new1();
        }
        else
        {
            IntPtr pData = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, pData, data.Length);
            _imagePtr = NativeMethods.image_new3(width, height, type, pData);
            Marshal.FreeHGlobal(pData);
        }
    }

    // Implement this method to serialize data. The method is called  
    // on serialization.
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Width", Width);
        info.AddValue("Height", Height);
        info.AddValue("Type", ImageFormat());
        // An empty image stores null Data, which the deserializing constructor reads back as a
        // default image.
        if (Empty())
        {
            info.AddValue("Data", null, typeof(byte[]));
        }
        else
        {
            // The array length comes from image_data_size, so a size of 12 gives a 12-byte array
            // filled from image_data.
            byte[] bytes = new byte[NativeMethods.image_data_size(_imagePtr)];
            Marshal.Copy(NativeMethods.image_data(_imagePtr), bytes, 0, bytes.Length);
            info.AddValue("Data", bytes, typeof(byte[]));
        }
    }
}
