/*
 * Four implementations of the camera state interface form a state machine over CameraContext.
 * Closed moves to Opened on open, and Opened moves to Configured on configure. Opened or
 * Configured moves to Fetching on start capture. Fetching moves to Opened on stop capture or to
 * Configured on configure, and any state but Closed moves to Closed on close. A transition happens
 * only after the device call returns 0 (close also accepts -1017). Calls with no action in a state
 * return 0 without touching the device.
 */
using System.Runtime.CompilerServices;
using BraviLio.Camera;
using BraviLio.Core;

namespace BraviLio.Tool.Camera
{
	public class ClosedState : ICameraState
	{
		CameraContext mContext;

		public ClosedState(CameraContext mContext)
		{
			this.mContext = mContext;
		}

		public int Open(params object[] args)
		{
			// Returns 1 without touching the device when no arguments were given or there is no
			// camera object.
			if (args.Length == 0 || mContext.Camera == null)
				return 1;

			// Callers must pass the first open argument, which is converted with ToString, and
			// then a CameraConfigInfo. A different type in args[1] makes the cast throw.
			int result = mContext.Camera.open(args[0].ToString(), (CameraConfigInfo)args[1]);
			// A nonzero device code is returned unchanged and the context stays Closed.
			if (result != 0)
				return result;
			mContext.setState(EnCameraState.Opened);
			return 0;
		}

		public int Configure(ref CameraConfigInfo info)
		{
			return 0;
		}

		public int Close(params object[] args)
		{
			return 0;
		}

		public int StartCapture(params object[] args)
		{
			return 0;
		}

		public int StopCapture()
		{
			return 0;
		}
	}

	public class OpenedState : ICameraState
	{
		CameraContext mContext;

		public OpenedState(CameraContext mContext)
		{
			this.mContext = mContext;
		}

		public int Open(params object[] args)
		{
			return 0;
		}

		public int Configure(ref CameraConfigInfo ConfigureInfo)
		{
			int result = 0;
			//配置组件
			result = mContext.Camera.configureComponent(ref ConfigureInfo);
			if (result != 0)
				return result;
			// Reached only when configureComponent returned 0. On failure the state stays Opened
			// and the device code is returned.
			mContext.setState(EnCameraState.Configured);
			return 0;
		}

		public int Close(params object[] args)
		{
			// A result of -1017 is handled like 0, so the context still returns to Closed. Any
			// other nonzero code leaves the state unchanged.
			int result = mContext.Camera.close();
			//_disconnectCamera error for 3dcamera
			if (result != 0 && result != -1017)
				return result;
			mContext.setState(EnCameraState.Closed);
			return 0;
		}

		public int StartCapture(params object[] args)
		{
			int CaptureResult = mContext.Camera.startCapture();
			if (CaptureResult != 0)
				return CaptureResult;
			mContext.setState(EnCameraState.Fetching);
			return 0;
		}

		public int StopCapture()
		{
			return 0;
		}
	}

	public class ConfiguredState : ICameraState
	{
		CameraContext mContext;

		public ConfiguredState(CameraContext mContext)
		{
			this.mContext = mContext;
		}

		public int Open(params object[] args)
		{
			return 0;
		}

		public int Configure(ref CameraConfigInfo info)
		{
			return 0;
		}

		public int Close(params object[] args)
		{
			// Same close rule as in Opened: 0 or -1017 moves the context to Closed.
			int result = mContext.Camera.close();
			if (result != 0 && result != -1017)
				return result;
			mContext.setState(EnCameraState.Closed);
			return 0;
		}

		public int StartCapture(params object[] args)
		{
			int CaptureResult = mContext.Camera.startCapture();
			if (CaptureResult != 0)
				return CaptureResult;
			mContext.setState(EnCameraState.Fetching);
			return 0;
		}

		public int StopCapture()
		{
			return 0;
		}
	}

	public class FetchingState : ICameraState
	{
		CameraContext mContext;

		public FetchingState(CameraContext mContext)
		{
			this.mContext = mContext;
		}

		public int Open(params object[] args)
		{
			return 0;
		}

		public int Configure(ref CameraConfigInfo ConfigureInfo)
		{
			// Reconfiguring is accepted during capture, and on success the context moves to
			// Configured.
			int result = mContext.Camera.configureComponent(ref ConfigureInfo);
			if (result != 0)
				return result;
			mContext.setState(EnCameraState.Configured);
			return 0;
		}

		public int Close(params object[] args)
		{
			// The stopCapture result is not checked, so closing goes ahead either way.
			mContext.Camera.stopCapture();
			int result = mContext.Camera.close();
			if (result != 0 && result != -1017)
				return result;
			mContext.setState(EnCameraState.Closed);
			return 0;
		}

		public int StartCapture(params object[] args)
		{
			return 0;
		}

		public int StopCapture()
		{
			int result = mContext.Camera.stopCapture();
			if (result != 0)
				return result;
			// Stopping returns to Opened, not Configured, even if a configuration was applied
			// earlier.
			mContext.setState(EnCameraState.Opened);
			return 0;
		}
	}
}
