/*
 * Pipeline tool that sends its SendMessage input as UTF-8 bytes to a TCP server at IP and Port.
 * InternalRun wraps Run, which rejects empty input and maps the send outcome to the run result.
 * SendClientMessage connects when no connected client is held, writes the message and closes the
 * client. No reply is read.
 */
using System;
using System.Net.Sockets;
using System.Text;
using BraviLio.Core;

namespace BraviLio.Tool
{
	/// <summary>
	/// TCP客户端工具.
	/// </summary>
	[Serializable]
	public class TcpClientTool : ToolBase
	{
		[NonSerialized]
		private TcpClient? _TcpClient;

		/// <summary>
		/// IPV4地址
		/// </summary>
		[PinType(PinType.In)]
		public string? IP { get; set; }

		/// <summary>
		/// 通讯端口号
		/// </summary>
		[PinType(PinType.In)]
		public int Port { get; set; }

		/// <summary>
		/// 发送的消息
		/// </summary>
		[PinType(PinType.In)]
		public string? SendMessage { get; set; }

		/// <summary>
		/// TCP长链接标记
		/// </summary>
		public bool IsKeepAlive = false;

		/// <summary>
		/// 构造函数.
		/// </summary>
		public TcpClientTool(string? name = null) : base(name)
		{
			InputPins.Add(new ToolPin(nameof(SendMessage), nameof(SendMessage)));
			// Defaults are the loopback address and port 6000. Only SendMessage is registered as
			// an input pin, not IP or Port.
			IP = "127.0.0.1";
			Port = 6000;
			IsKeepAlive = false;
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		protected override ToolRunStatus InternalRun()
		{
			ToolRunStatus status = new ToolRunStatus();
			string msg;
			RunResult ret = Run(out msg);
			status.Message = msg;
			status.Result = ret;
			Log.LogShow($"TcpClientTool::InternalRunAsync::Result::{ret}", LogLevel.Info, false, false);
			return status;
		}

		private RunResult Run(out string message)
		{
			// Whitespace-only messages fail here without opening a connection.
			if (string.IsNullOrWhiteSpace(SendMessage))
			{
				message = "输入::InPut为空!";
				return RunResult.Failed;
			}
			if (!SendClientMessage(SendMessage))
			{
				message = "发送失败";
				return RunResult.Failed;
			}

			message = "Success";
			return RunResult.Succeeded;
		}

		#region Client->Server
		/// <summary>
		/// TCP客户端向服务端发送消息
		/// </summary>
		/// <param name="msg"></param>
		private bool SendClientMessage(string msg)
		{
			bool IsSuccessd = true;
			try
			{
				if (_TcpClient == null || !_TcpClient.Connected)
				{
					// Connects synchronously. An unreachable host throws, and the catch below
					// turns that into a failed send.
					_TcpClient = new TcpClient(IP, Port);
				}

				using NetworkStream stream = _TcpClient.GetStream();
				byte[] data = Encoding.UTF8.GetBytes(msg);
				stream.Write(data, 0, data.Length);

				// Closed after every write, so the held client is never left open between runs.
				_TcpClient.Close();
			}
			catch (Exception ex)
			{
				// Any failure is logged with its full exception text and returned as false, which
				// Run reports as a Failed run.
				IsSuccessd = false;
				Log.LogShow(ex.ToString(), LogLevel.Error, true, false);
			}
			return IsSuccessd;
		}
		#endregion
	}
}
