/*
 * Configure takes its info by ref, so an implementation can write adjusted settings back to the
 * caller.
 */
using BraviLio.Core;

namespace BraviLio.Tool.Camera
{
	/// <summary>
	/// 相机状态(返回 0 成功)
	/// </summary>
	public interface ICameraState
	{
		int Open(params object[] args);

		int Configure(ref CameraConfigInfo info);

		int Close(params object[] args);

		int StartCapture(params object[] args);

		int StopCapture();
	}
}
