/*
 * Holds a camera device object and one state object per camera state, and forwards each public
 * camera call to the current state. The state objects move the context on by calling setState
 * after a successful device call, so the same call can act on the device or do nothing depending
 * on the current state. ForceSetState lets callers set the state directly without any device call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BraviLio.Camera;
using BraviLio.Core;

namespace BraviLio.Tool.Camera
{
	public class CameraContext
	{
		ICameraState mCameraState;
		/// <summary>
		/// Built once in the constructor and reused. setState ignores any value that is not a key
		/// here.
		/// </summary>
		Dictionary<EnCameraState, ICameraState> dictState = new Dictionary<EnCameraState, ICameraState>();

		public EnCameraState CurrentState { get; private set; }

		public EnCameraState ForceSetState
		{
			set => setState(value);
		}

		public CameraSingle Camera { get; set; }

		public CameraContext()
		{
			dictState.Add(EnCameraState.Closed, new ClosedState(this));
			dictState.Add(EnCameraState.Opened, new OpenedState(this));
			dictState.Add(EnCameraState.Configured, new ConfiguredState(this));
			dictState.Add(EnCameraState.Fetching, new FetchingState(this));

			Camera = new CameraSingle();
			// CurrentState has not been assigned yet, so it holds the enum's default (zero) value.
			// That value must be one of the four keys added above, or the indexer throws.
			mCameraState = dictState[CurrentState];
		}

		public ICameraState getState()
		{
			return mCameraState;
		}

		public void setState(EnCameraState newState)
		{
			if (CurrentState == newState)
				return;

			if (dictState.ContainsKey(newState))
			{
				CurrentState = newState;
				mCameraState = dictState[CurrentState];
			}
		}

		/// <summary>
		/// 打开相机
		/// </summary>
		/// <param name="parms"></param>
		/// <returns>(0 成功)</returns>
		public int Open(params object[] parms)
		{
			// Returns -1 only when no state object is set; otherwise it returns the state's own
			// code, where 0 means success.
			if (mCameraState != null)
				return mCameraState.Open(parms);
			return -1;
		}

		/// <summary>
		/// 关闭相机
		/// </summary>
		public void Close()
		{
			mCameraState?.Close(null);
		}

		/// <summary>
		/// 开始采集
		/// </summary>
		/// <param name="parms"> 无</param>
		public void StartCapture(params object[] parms)
		{
			mCameraState?.StartCapture(parms);
		}

		/// <summary>
		/// 停止采集
		/// </summary>
		public void StopCapture(params object[] parms)
		{
			mCameraState?.StopCapture();
		}

		/// <summary>
		/// 配置
		/// </summary>
		/// <param name="info"></param>
		public void Configure(ref CameraConfigInfo info)
		{
			// info stays a ref parameter all the way down, and in some states it reaches the
			// device's configureComponent.
			if (mCameraState != null)
				mCameraState.Configure(ref info);
		}
	}
}
