/*
 * Pipeline tool that acts either as a one-shot TCP client or as a simple reply server, depending
 * on IsClient. In client mode, Run sends SendMessage, reads one reply into ReceiveMessage and
 * fails if no reply was stored. In server mode, Run starts a background accept loop. For each
 * connection, the loop reads one message, stores it in ReceiveMessage and answers with the message
 * plus a timestamp. It then closes the connection and raises ReceiveCompleted. Dispose stops the
 * listener, and deserialization restarts it for a saved server that was listening.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BraviLio.Core;

namespace BraviLio.Tool
{
	/// <summary>
	/// TCP通讯工具.
	/// </summary>
	[Serializable]
	public class TcpTool : ToolBase, IDeserializationCallback
	{
		[NonSerialized]
		private TcpListener? _TcpListener;

		/// <summary>
		/// Makes Dispose run its cleanup at most once.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// ServerName
		/// </summary>
		public string? ServerName { get; set; }

		/// <summary>
		/// IPV4地址
		/// </summary>
		public string? IP { get; set; } = "127.0.0.1";

		/// <summary>
		/// 通讯端口号
		/// </summary>
		public int Port { get; set; } = 6000;

		/// <summary>
		/// 监听状态
		/// </summary>
		public bool IsListening = true;

		/// <summary>
		/// 客户端/服务器标记
		/// </summary>
		public Common.ClientFlag IsClient { get; set; } = Common.ClientFlag.True;

		[NonSerialized]
		public Action<bool>? IsListeningCallBack;

		/// <summary>
		/// 发送的消息
		/// </summary>
		[PinType(PinType.In)]
		public string? SendMessage { get; set; }

		/// <summary>
		/// 收到的消息
		/// </summary>
		[PinType(PinType.Out)]
		public string? ReceiveMessage { get; set; }

		[field: NonSerialized]
		public event EventHandler<EventArgs>? ReceiveCompleted;
		[NonSerialized]
		private TcpClient? _TcpClient;

		/// <summary>
		/// 构造函数.
		/// </summary>
		public TcpTool(string? name = null) : base(name)
		{
			InputPins.Add(new ToolPin(nameof(SendMessage), nameof(SendMessage)));
			OutputPins.Add(new ToolPin(nameof(ReceiveMessage), nameof(ReceiveMessage)));
			// A new tool starts not listening. IsListeningCallBack is still null here, so the
			// invoke does nothing.
			IsListening = false;
			IsListeningCallBack?.Invoke(IsListening);
			ServerName = Dns.GetHostName();
		}

		private RunResult Run(out string message)
		{
			if (IsClient.Equals(Common.ClientFlag.True)) // 客户端请求发送消息
			{
				if (string.IsNullOrWhiteSpace(SendMessage))
				{
					message = "输入::InPut为空!";
					return RunResult.Failed;
				}
				// Cleared so that null afterwards means failure: Send assigns it only after a
				// reply was read, and an empty reply still counts as success.
				ReceiveMessage = null;
				Send(SendMessage);
				if (ReceiveMessage == null)
				{
					message = "发送失败!";
					return RunResult.Failed;
				}
			}
			else //服务端作接收
			{
				Log.LogShow($"Start TcpServer ::Listen Status:{IsListening}", LogLevel.Info, true, false);
				// A run while already listening does not start a second loop.
				if (!IsListening)
				{
					//开始监听
					IsListening = true;
					IsListeningCallBack?.Invoke(IsListening);
					StartReceiveAsync();
				}
				Log.LogShow($"TcpServer Started", LogLevel.Info, true, false);
			}
			message = "Success";
			return RunResult.Succeeded;
		}

		private void StartReceiveAsync()
		{
			Task.Factory.StartNew(() => { StartReceive(); });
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
			Log.LogShow($"TcpTool::InternalRunAsync::Result::{ret}", LogLevel.Info, false, false);
			return status;
		}

		protected override async Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
		{
			string message = string.Empty;
			ToolRunStatus status = new ToolRunStatus();
			RunResult ret = RunResult.Succeeded;

			// message is assigned inside the lambda on a thread-pool thread and read only after
			// the await.
			ret = await Task.Run(() => { return Run(out message); });
			status.Message = message;
			status.Result = ret;
			Log.LogShow($"TcpTool::InternalRunAsync::Result::{ret}", LogLevel.Info, false, false);
			return status;
		}

		#region 服务端
		/// <summary>
		/// 启动TCP服务端接收消息
		/// </summary>
		public void StartReceive()
		{
			Log.LogShow($"Starting TcpServer ::IP:{IP} Port:{Port}", LogLevel.Info, true, false);
			// IP is settable here, so an address that is not valid makes Parse throw before the
			// loop starts.
			_TcpListener = new TcpListener(IPAddress.Parse(IP!), Port);
			_TcpListener.Start();
			IsListening = true;
			IsListeningCallBack?.Invoke(IsListening);
			while (IsListening)
			{
				try
				{
					// AcceptTcpClient blocks until a client connects. When StopReceive stops the
					// listener, it throws, and the catch exits because IsListening is then false.
					byte[] bytes = new byte[1024];
					using TcpClient client = _TcpListener.AcceptTcpClient();
					NetworkStream stream = client.GetStream();
					// Only one Read of up to 1024 bytes is done per connection, so ReceiveMessage
					// holds whatever that single call returned.
					int length = stream.Read(bytes, 0, bytes.Length);
					string msg = Encoding.UTF8.GetString(bytes, 0, length);
					ReceiveMessage = msg;
					// The reply overwrites SendMessage. For input "ping", it becomes "ping--"
					// followed by the current local time as text.
					SendMessage = $"{ReceiveMessage}--{DateTime.Now}";
					byte[] data = Encoding.UTF8.GetBytes(SendMessage);
					stream.Write(data, 0, data.Length);
					client.Close();

					// Raised after the connection is closed, on the background thread that runs
					// this loop.
					this.ReceiveCompleted?.Invoke(this, EventArgs.Empty);
				}
				catch
				{
					// Errors while still listening are swallowed, and the loop waits for the next
					// client.
					if (!IsListening)
						return;
				}
			}
		}

		/// <summary>
		/// 停止TCP服务端接收消息
		/// </summary>
		public void StopReceive()
		{
			_TcpListener?.Stop();
			_TcpListener = null;
			IsListening = false;
			IsListeningCallBack?.Invoke(IsListening);
		}
		#endregion

		#region 客户端
		/// <summary>
		/// TCP客户端向服务端发送消息
		/// </summary>
		/// <param name="msg"></param>
		public void Send(string msg)
		{
			try
			{
				// Each call opens a fresh connection, which is disposed when the using scope ends.
				string _ip = IP ?? "127.0.0.1";
				int _port = Port;
				using TcpClient tcp_client = new TcpClient(_ip, _port);
				using NetworkStream stream = tcp_client.GetStream();

				byte[] data = Encoding.UTF8.GetBytes(msg);
				stream.Write(data, 0, data.Length);

				//响应
				data = new byte[256];
				StringBuilder builder = new StringBuilder();
				// Reads a single reply of at most 256 bytes.
				int length = stream.Read(data, 0, data.Length);
				builder.Append(Encoding.UTF8.GetString(data, 0, length));
				ReceiveMessage = builder.ToString();
			}
			catch (Exception e)
			{
				// Errors are only logged. ReceiveMessage stays null, which Run reports as failure.
				Log.LogShow(e.ToString(), LogLevel.Error, true, false);
			}
		}
		#endregion

		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		public void OnDeserialization(object? sender)
		{
			// _TcpListener is not serialized, so a saved server that was listening gets a new
			// listener and accept loop here.
			if (IsClient.Equals(Common.ClientFlag.False) && IsListening)
			{
				StartReceiveAsync();
			}
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposed)
				return;

			if (disposing)
			{
				// 关闭服务端接收
				if (IsListening)
				{
					// Stopping the listener unblocks the accept loop and lets it exit.
					StopReceive();
				}
			}

			disposed = true;

			base.Dispose(disposing);
		}
	}
}
