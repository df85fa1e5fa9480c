/*
 * Tests a TCP client tool, a TCP server tool and a TCP tool whose client flag selects its mode,
 * each run inside a one-tool block against loopback sockets. Helpers pick a free port, connect
 * with retries while a tool's listener starts, and read one chunk of UTF-8 text. The tests check
 * that a run succeeds when the peer is there and fails when nothing listens. They also check that
 * the server pushes each run's message to its connected clients, and that a server-mode tool
 * answers again after its project is saved, closed and reopened.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using BraviLio.Core;
using BraviLio.Tool;

namespace BraviLio.Tests;

/// <summary>All traffic stays on 127.0.0.1, on ports the tests pick.</summary>
[Collection("Project")]
public class TcpToolsTests
{
    /// <summary>
    /// Port 0 makes the operating system choose an unused port, and stopping the listener leaves
    /// that port for the tool under test to bind.
    /// </summary>
    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Connects to a tool that starts listening on a task of its own, retrying for up to five seconds.</summary>
    private static TcpClient Connect(int port)
    {
        // The exception filter swallows the first 250 failures, 20 ms apart, which is about five
        // seconds; the next SocketException propagates. ReceiveTimeout of 5000 ms makes later
        // reads throw instead of blocking.
        for (var i = 0; ; i++)
        {
            try { return new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 }; }
            catch (SocketException) when (i < 250) { Thread.Sleep(20); }
        }
    }

    /// <summary>
    /// Returns whatever one Read call delivers, at most 1024 bytes, which is enough for the short
    /// messages these tests send.
    /// </summary>
    private static string Read(NetworkStream stream)
    {
        var buffer = new byte[1024];
        return Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
    }

    private static ToolBlock Block(ToolBase tool)
    {
        var block = new ToolBlock();
        block.AddTool(tool);
        return block;
    }

    [Fact]
    public void ClientToolSendsItsMessageAndFailsWhereNothingListens()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var tool = new TcpClientTool { IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, SendMessage = "héllo" };
        var block = Block(tool);

        block.Run();
        // Poll takes microseconds, so 5,000,000 waits up to five seconds for a pending connection
        // before AcceptTcpClient is called.
        Assert.True(listener.Server.Poll(5_000_000, SelectMode.SelectRead));  // the tool connected
        using (var peer = listener.AcceptTcpClient())
        using (var reader = new StreamReader(peer.GetStream(), Encoding.UTF8))
            Assert.Equal("héllo", reader.ReadToEnd());
        listener.Stop();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        // A fresh free port has no listener, so the connect and the run are expected to fail.
        tool.Port = FreePort();
        block.Run();
        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
        // The port still has no listener, so this run fails as well, now with a whitespace-only
        // message.
        tool.SendMessage = " ";
        block.Run();
        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
    }

    [Fact]
    public void ServerToolPushesEachRunsMessageToItsClients()
    {
        var tool = new TcpServerTool { Port = FreePort() };
        var block = Block(tool);
        try
        {
            // The first run starts the listener, and Connect keeps retrying until it accepts.
            block.Run();
            using var client = Connect(tool.Port);
            // Waits up to 5000 ms for the tool to register the client, so the messages below have
            // somewhere to go.
            Assert.True(SpinWait.SpinUntil(() => tool.Clients.Count == 1, 5000));

            foreach (var message in new[] { "first", "second" })
            {
                tool.SendMessage = message;
                block.Run();
                Assert.Equal(RunResult.Success, block.RunStatus.Result);
                Assert.Equal(message, Read(client.GetStream()));
            }
        }
        finally
        {
            // Runs even when an assertion fails, so the listener is stopped in every case.
            tool.StopReceive();
        }
    }

    [Fact]
    public void TcpToolInClientModeReturnsTheReply()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The peer answers with "got " plus what it read, so sending "ping" should give "got
        // ping".
        var peer = Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            var stream = client.GetStream();
            var reply = Encoding.UTF8.GetBytes("got " + Read(stream));
            stream.Write(reply, 0, reply.Length);
        });
        var tool = new TcpTool { Port = ((IPEndPoint)listener.LocalEndpoint).Port, SendMessage = "ping" };
        var block = Block(tool);

        block.Run();
        // Waiting on the peer task ensures the reply was written and the connection closed before
        // the result is checked.
        Assert.True(peer.Wait(5000));
        listener.Stop();

        Assert.Equal(RunResult.Success, block.RunStatus.Result);
        Assert.Equal("got ping", tool.ReceiveMessage);
        tool.Port = FreePort();
        block.Run();
        Assert.Equal(RunResult.Failure, block.RunStatus.Result);
    }

    [Fact]
    public void TcpToolInServerModeAnswersAndListensAgainWhenReopened()
    {
        var dir = Directory.CreateTempSubdirectory("bravilio").FullName;
        var path = Path.Combine(dir, "tcp.visionproj");
        // ClientFlag.False puts the tool in server mode on a free port.
        var tool = new TcpTool { IsClient = BraviLio.Tool.Common.ClientFlag.False, Port = FreePort() };
        var block = Block(tool);
        ToolBlock? opened = null;
        try
        {
            block.Run();
            Assert.Equal(RunResult.Success, block.RunStatus.Result);
            // The reply starts with the sent text followed by "--"; anything after that is not
            // checked.
            Assert.StartsWith("one--", Exchange(tool.Port, "one"));
            Assert.Equal("one", tool.ReceiveMessage);

            Project.CreateProject(path);
            Project.SaveProject(block);
            // The original block is disposed before reopening, so the answer to "two" on the same
            // port must come from the reopened tool.
            block.Dispose();
            Project.CloseProject();
            opened = Project.OpenProject(path);

            Assert.StartsWith("two--", Exchange(tool.Port, "two"));
            Assert.Equal("two", Assert.IsType<TcpTool>(Assert.Single(opened.Tools)).ReceiveMessage);
        }
        finally
        {
            // This cleanup runs even if an assertion fails, and it deletes the temp directory.
            block.Dispose();
            opened?.Dispose();
            Project.CloseProject();
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Each call opens a new connection, sends the message as UTF-8 and returns the first chunk of
    /// the reply.
    /// </summary>
    private static string Exchange(int port, string message)
    {
        using var client = Connect(port);
        var stream = client.GetStream();
        stream.Write(Encoding.UTF8.GetBytes(message));
        return Read(stream);
    }
}
