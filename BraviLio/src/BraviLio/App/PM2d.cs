/*
 * Wraps a native 2D pattern matcher through a handle that the constructor creates and that Dispose
 * or the finalizer releases once. Train and match settings are kept as managed properties and
 * reach the native object only when UpdateParam sends them, so they must be set and sent before
 * Train or Compute can use them. Each native call fills a PcvlError, and a non-zero code becomes a
 * VisionException. Native buffers returned by Serialize and Compute are copied into managed arrays
 * and then deleted on the native side.
 */
namespace BraviLio.App
{
	using System;
	using System.Collections.Generic;
	using BraviLio.Internal.PInvoke;
	using BraviLio.Internal;
	using BraviLio.Core;

	/// <summary>
	/// Document
	/// </summary>
	public class PM2d:IDisposable
	{
		/// <summary>
		/// Native handle passed to every native call; it is valid from the constructor until
		/// Dispose deletes it.
		/// </summary>
		private IntPtr _ptr;

		/// <summary>
		/// Makes sure the native handle is deleted at most once, even when Dispose is called more
		/// than once.
		/// </summary>
		private bool disposedValue;

		// train
		public Rect2i TrainROI { get; set; } = new();
		/// <summary>
		/// Managed settings only: changing any of these properties sends nothing to the native side
		/// until UpdateParam runs.
		/// </summary>
		public Point2d TrainAnchor { get; set; } = new(0, 0);
		public double TrainMinMag { get; set; } = 8;

		// match
		public Rect2i MatchROI { get; set; } = new();
		public double MinScore { get; set; } = 0.5;
		public int ApproximateCount { get; set; } = 1;
		// angle range (min/max)
		public Vec2d AngleRange { get; set; } = new(-180,180);

		// scale range (min/max)
		public Vec2d ScaleRange { get; set; } = new(0.6,1.6);

        public PM2d()
        {
            _ptr = NativeMethods.pm2d_new();
        }

		/// <summary>
		/// Train image to create template (threshold as result of params provied before train)
		/// </summary>
		/// <param name="rawTemplateImage"></param>
		/// <returns>train threshold image</returns>
		public VisionImage Train(VisionImage rawTemplateImage)
		{
			var error = new PcvlError();
			// Training reads only the parameters the native object already holds, so property
			// changes made after the last UpdateParam are not used here.
			var ptr = NativeMethods.pm2d_train(_ptr, rawTemplateImage.NativeImage(), ref error);
			if (error.errorCode != 0)
				throw new VisionException(error);
			return new VisionImage(ptr, false);
		}

        /// <summary>
        /// Serialize the model to buffer 
        /// </summary>
        /// <returns>buffer </returns>
        public byte[]? Serialize()
		{
            // Filled by the native call with the byte count of the serialized model.
            int numBuf = 0;
			var ptr = NativeMethods.pm2d_get_serialize_buffer(_ptr, ref numBuf);
			// An empty model returns null rather than a zero-length array, and the native vector
			// is still freed.
			if(numBuf == 0)
            {
				NativeMethods.vector_byte_delete(ptr);
				return null;
            }
			byte[] result = new byte[numBuf];
			var error = new PcvlError();
			NativeMethods.vector_byte_copy(ptr, result, numBuf, ref error);
            // The vector is deleted before the error check so it is freed even when the copy fails
            // and the method throws.
            NativeMethods.vector_byte_delete(ptr);
            if (error.errorCode != 0)
					throw new VisionException(error);
			return result;
		}

        /// <summary>
        /// Derialize model from buffer
        /// </summary>
        /// <param name="data">buffer</param>
        public void Deserialize(byte[] data)
		{
			var error = new PcvlError();
			// The length is passed separately because the native side receives only the array
			// data.
			NativeMethods.pm2d_deserialize(_ptr, data, data.Length, ref error);
			if (error.errorCode != 0)
				throw new VisionException(error);
		}

        /// <summary>
        /// Update train and match parameter
        /// </summary>
        /// <exception cref="VisionException"></exception>
        public void UpdateParam()
		{
			var error = new PcvlError();
			// The managed geometry values are converted into interop structs before the single
			// native update call.
			var trainRect = new VisionRect2i(TrainROI);
			var trainAnchor = new VisionPoint2d(TrainAnchor);
			var matchRect = new VisionRect2i(MatchROI);
			// Range vectors keep the minimum in X and the maximum in Y; for example, the default
			// AngleRange (-180, 180) sends min -180 and max 180.
			var angleRange = new VisionVec2d(AngleRange.X, AngleRange.Y);
			var scaleRange = new VisionVec2d(ScaleRange.X, ScaleRange.Y);
            // All settings are sent together, so after changing any property this method must be
            // called again for the change to take effect.
            NativeMethods.pm2d_update_param(_ptr, trainRect, trainAnchor, TrainMinMag,
				matchRect, MinScore, ApproximateCount, angleRange, scaleRange, ref error);
			if (error.errorCode != 0)
				throw new VisionException(error);
		}

        public List<PM2dResult> Compute(VisionImage image)
		{
			int count = 0;
			// call method
			var error = new PcvlError();
			// The native call fills count with the number of matches and returns a pointer to the
			// native result block.
			var ptr = NativeMethods.pm2d_compute(_ptr, image.NativeImage(), ref count, ref error);
			if (error.errorCode != 0)
				throw new VisionException(error);

			// A search with no matches still returns a pointer that must be freed; the caller gets
			// an empty list, never null.
			if (count == 0)
			{
				NativeMethods.pm2d_delete_results(ptr);
				return new List<PM2dResult>();
			}

			VisionPM2dResult[] result = new VisionPM2dResult[count];
			// Copies count native structs into the managed array before each one is converted to
			// PM2dResult.
			NativeMethods.pm2d_copy_result(ptr, result, count, ref error);
			if (error.errorCode != 0)
			{
				NativeMethods.pm2d_delete_results(ptr);
				throw new VisionException(error);
			}
			var list = new List<PM2dResult>();
			foreach (var pm in result)
			{
				list.Add(pm.ToPM2dResult());
			}
			// The native results are freed only after conversion, because the copied structs were
			// read from them.
			NativeMethods.pm2d_delete_results(ptr);
			return list;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// Deletes the native matcher; after this the handle must not be passed to any
				// native call again.
				NativeMethods.pm2d_delete(_ptr);
				disposedValue = true;
			}
		}

		 ~PM2d()
		 {
		     // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
		     Dispose(disposing: false);
		 }

		 public void Dispose()
		 {
		     // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
		     Dispose(disposing: true);
		     GC.SuppressFinalize(this);
		 }
	}
}
