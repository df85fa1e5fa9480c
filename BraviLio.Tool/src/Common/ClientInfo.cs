/*
 * Wraps an accepted TcpClient with its stream, the remote address and port, and the time it was
 * created. Close shuts the stream first and then the client.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace BraviLio.Tool.Common
{
	public class ClientInfo
	{
		public TcpClient client;
		public NetworkStream? stream;
		public string? ipAddress;
		public int port;
		public DateTime lastUpdateTime;
		public ClientInfo(TcpClient client)
		{
			this.client = client;
			stream = client.GetStream();
			// With no remote endpoint, ipAddress stays null and port stays 0.
			if (client.Client.RemoteEndPoint != null)
			{
				ipAddress = (client.Client.RemoteEndPoint as IPEndPoint)!.Address.ToString();
				port = (client.Client.RemoteEndPoint as IPEndPoint)!.Port;
			}
			lastUpdateTime = DateTime.Now;
		}
		public void Close()
		{
			stream!.Close();
			client.Close();
		}
	}
}
