/*
 * Pipeline tool that runs a TCP listener on loopback at Port and sends its SendMessage input to
 * every connected client on each run. Run starts the accept loop on a background task when
 * listening is off, then sends. The accept loop and the sender share the Clients dictionary under
 * a lock, keyed by "address-port". Changing Port stops the listener unless it is already listening
 * on that port. Deserialization recreates Clients and clears IsListening, so the next run starts a
 * new listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using BraviLio.Core;
using static BraviLio.Tool.Common.ClientInfo;

namespace BraviLio.Tool
{
	/// <summary>
	/// TCP服务端工具.
	/// </summary>
	[Serializable]
	public class TcpServerTool : ToolBase, IDeserializationCallback
	{
		[NonSerialized]
		private TcpListener? _TcpListener;

		/// <summary>
		/// ServerName
		/// </summary>
		public string? ServerName { get; set; }

		/// <summary>
		/// Fixed loopback address, so the listener accepts connections only from the same machine.
		/// </summary>
		public string? IP
		{
			get
			{
				return "127.0.0.1";
			}
		}

		private int port;
		[PinType(PinType.In)]
		public int Port
		{
			get { return port; }
			// Each assignment runs CheckPort, which can stop a running listener.
			set { port = value; CheckPort(); }
		}

		/// <summary>
		/// 监听状态
		/// </summary>
		public bool IsListening = true;

		[NonSerialized]
		public Action<bool>? IsListeningCallBack;

		/// <summary>
		/// 发送的消息
		/// </summary>
		[PinType(PinType.In)]
		public string? SendMessage { get; set; }

		/// <summary>
		/// 运行服务端连接状况
		/// </summary>
		[NonSerialized]
		public Dictionary<string, Common.ClientInfo> Clients = new Dictionary<string, Common.ClientInfo>();

		[NonSerialized]
		public Action<string, string, int>? ClientCallBack;

		/// <summary>
		/// 构造函数.
		/// </summary>
		public TcpServerTool(string? name = null) : base(name)
		{
			InputPins.Add(new ToolPin(nameof(SendMessage), nameof(SendMessage)));
			ServerName = Dns.GetHostName();
			// Setting Port runs CheckPort, which finds no listener and calls StopReceive, so a new
			// tool starts with IsListening false and its first run starts the server.
			Port = 6000;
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
			Log.LogShow($"TcpServerTool::InternalRunAsync::Result::{ret}", LogLevel.Info, false, false);
			return status;
		}

		private RunResult Run(out string message)
		{
			if (!IsListening) // 服务未启动
			{
				// 开始服务
				IsListening = true;
				// Returns at once. The new listener may not be accepting yet when
				// SendServerMessage runs, and with no clients the send does nothing.
				StartReceiveAsync();
			}

			SendServerMessage();

			message = "Success";
			return RunResult.Succeeded;
		}
		
		/// <summary>
		/// TCP服务端向客户端发送消息
		/// </summary>
		private void SendServerMessage()
		{
            if (string.IsNullOrWhiteSpace(SendMessage)) return;
			lock (Clients)
			{
				// Iterates over a copy so that offline clients can be removed from Clients inside
				// the loop.
				foreach (var client in new List<KeyValuePair<string, Common.ClientInfo>>(Clients))
				{
					if (IsOnline(client.Value.client))
					{
						byte[] data = System.Text.Encoding.UTF8.GetBytes(SendMessage);
						client.Value.stream.Write(data, 0, data.Length);
					}
					else
					{
						// A dropped client is removed and its stream and socket are closed.
						// ClientCallBack then gets "r" with the key and port 0.
						Clients.Remove(client.Key);
						client.Value.stream.Close();
						client.Value.client.Close();
						ClientCallBack?.Invoke("r", client.Key, 0);
					}
				}
			}
		}

		/// <summary>
		/// 检测客户端是否在线
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public bool IsOnline(TcpClient c)
		{
			// A readable poll with zero bytes available means the peer has closed. The
			// 1000-microsecond timeout limits each check to 1 ms.
			return !(c.Client.Poll(1000, SelectMode.SelectRead) && c.Client.Available == 0) && c.Client.Connected;
		}

		private void StartReceiveAsync()
		{
			Task.Factory.StartNew(() => { StartReceive(); });
		}

		public void StartReceive()
		{
			Log.LogShow($"Starting TcpServer ::IP:{IP} Port:{Port}", LogLevel.Info, true, false);
			// Start runs outside the try below, so a failure to bind the port ends this background
			// task.
			_TcpListener = new TcpListener(IPAddress.Parse(IP!), Port);
			_TcpListener.Start();
			IsListening = true;
			IsListeningCallBack?.Invoke(IsListening);
			while (IsListening)
			{
				try
				{
					// Polling Pending with a 10 ms sleep keeps the loop rechecking IsListening
					// instead of blocking in Accept.
					if (_TcpListener.Pending())
					{
						Common.ClientInfo client = new Common.ClientInfo(_TcpListener.AcceptTcpClient());
						lock (Clients)
						{
							// A new connection from the same address and port replaces the earlier
							// entry.
							Clients[$"{client.ipAddress}-{client.port}"] = client;
						}
						// ClientCallBack gets "a" for added clients, with the address and port.
						ClientCallBack?.Invoke("a", client.ipAddress ?? "", client.port);
						Log.LogShow($"Clients Add IP:{client.ipAddress} Port:{client.port} Totle Clients:{Clients.Count} ", LogLevel.Info, true, false);
					}
					else Thread.Sleep(10);
				}
				catch
				{
					// Any error, including one from a stopped listener, ends the loop.
					return;
				}
			}
		}

		public void StopReceive()
		{
			_TcpListener?.Stop();
			_TcpListener = null;
			IsListening = false;
			IsListeningCallBack?.Invoke(IsListening);
		}

		private void CheckPort()
		{
			if (_TcpListener != null)
			{
				// Keeps the listener only when it is bound to the new Port and IsListening is
				// still true. Otherwise it stops the listener, and the next run starts one on the
				// current Port.
				if (((IPEndPoint)_TcpListener.LocalEndpoint).Port.Equals(Port) && IsListening)
				{
					return;
				}
			}
			StopReceive();
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="sender"></param>
		public void OnDeserialization(object? sender)
		{
			// Clients is not serialized, so it is recreated here. The listener is not restored
			// either, so clearing IsListening lets the next Run start it.
			Clients = new Dictionary<string, Common.ClientInfo>();
			if (IsListening) //none starting tcpserver
			{
				IsListening = false; //dofirst start
			}
		}
	}
}
