/*
 * Exercises TcpEndPoint over loopback sockets: connecting, the length-prefixed zlib framing on the
 * wire, message delivery in both directions, and recovery from failure. The endpoints are polled:
 * Pump calls Think on each endpoint in a loop until the awaited event has fired, with a ten-second
 * cap. Failure cases cover a refused port, a name that cannot resolve, and a corrupt frame, and
 * each leaves the socket state at SOCKET_NULL. After the corrupt frame the same endpoint must
 * still connect again and receive messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Xunit;

namespace TELRELIN.Tests
{
    public class TcpEndPointTests
    {
        /// <summary>
        /// Events are awaited by calling Think repeatedly; the five-millisecond sleep keeps the
        /// loop from spinning, and the ten-second assertion turns a hang into a failure.
        /// </summary>
        static void Pump(Func<bool> done, params TcpEndPoint[] endPoints)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                foreach (var endPoint in endPoints)
                    endPoint.Think();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void TwoEndPointsExchangeAMessageOverLoopback()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var client = new TcpEndPoint();
                ConnectedResult? result = null;
                client.Connected += (s, e) => result = e.result;
                client.StartConnect("127.0.0.1", (ushort)((IPEndPoint)listener.LocalEndpoint).Port, 5000);
                Pump(() => result != null, client);
                Assert.Equal(ConnectedResult.Success, result);
                // The connection is already queued on the listener once Success is reported, so
                // this accept returns without waiting.
                TcpClient accepted = listener.AcceptTcpClient();

                // On the wire: a 4-byte length, then the zlib-compressed packed message.
                var login = new C2M_MapLogin { login_id = 42, account = "acc", verify = "tok" };
                client.SendProtocol(login);
                var stream = accepted.GetStream();
                // Each read is exact because a single stream Read may return fewer bytes than
                // asked for.
                byte[] head = ReadExactly(stream, 4);
                // BitConverter reads the length prefix in the machine's byte order; the length
                // gives the size of the compressed body.
                byte[] body = ReadExactly(stream, BitConverter.ToInt32(head, 0));
                using (var zlib = new ZLibStream(new MemoryStream(body), CompressionMode.Decompress))
                using (var plain = new MemoryStream())
                {
                    zlib.CopyTo(plain);
                    // The decompressed body equals login.Data, which shows that SendProtocol
                    // packed the message before compressing and framing it.
                    Assert.Equal(login.Data, plain.ToArray());
                }

                // The accepted socket as a server-side endpoint: each side's Think delivers.
                var server = new TcpEndPoint(accepted, 1);
                ProtocolBase atServer = null, atClient = null;
                server.ProtocolReceived += (s, e) => atServer = e.protocol;
                client.ProtocolReceived += (s, e) => atClient = e.protocol;

                client.SendProtocol(new C2M_MapLogin { login_id = 43, account = "b", verify = "v" });
                Pump(() => atServer != null, server, client);
                // Assert.IsType returns the message already cast, so its login_id can be read in
                // the same line.
                Assert.Equal(43, Assert.IsType<C2M_MapLogin>(atServer).login_id);

                server.SendProtocol(new M2C_MapLogin());
                Pump(() => atClient != null, server, client);
                Assert.IsType<M2C_MapLogin>(atClient);

                client.Disconnect();
                server.Disconnect();
                client.Think();
                server.Think();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void ARefusedConnectTimesOutAndClosesTheFailedSocket()
        {
            // Taking a free port and then stopping the listener leaves nothing listening there, so
            // the connect is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var tcp = new TcpClient();
            // The endpoint wraps a TcpClient the test keeps, so the test can check afterwards that
            // this socket was disposed.
            var client = new TcpEndPoint(tcp);
            ConnectedResult? result = null;
            client.Connected += (s, e) => result = e.result;
            client.StartConnect("127.0.0.1", port, 300);
            Pump(() => result != null, client);
            // With the 300 ms limit the refused connect is reported as TimeOut, not as Failure.
            Assert.Equal(ConnectedResult.TimeOut, result);
            Assert.Equal(TcpEndPoint.SOCKSETSTATE.SOCKET_NULL, client.SocketStatus);
            // GetStream throws once the TcpClient is disposed, proving the endpoint closed the
            // failed socket rather than dropping it.
            Assert.Throws<ObjectDisposedException>(() => tcp.GetStream());
        }

        [Fact]
        public void AnUnresolvableHostShowsAsAFailedConnect()
        {
            var client = new TcpEndPoint();
            ConnectedResult? result = null;
            client.Connected += (s, e) => result = e.result;
            // The .invalid suffix is reserved and never resolves, so this fails at name lookup
            // instead of reaching a port.
            client.StartConnect("nonexistent.invalid", 1, 5000);
            Pump(() => result != null, client);
            // A name that cannot resolve gives Failure even with the five-second limit, and the
            // endpoint still returns to SOCKET_NULL.
            Assert.Equal(ConnectedResult.Failure, result);
            Assert.Equal(TcpEndPoint.SOCKSETSTATE.SOCKET_NULL, client.SocketStatus);
        }

        [Fact]
        public void ACorruptFrameDisconnectsAndTheEndPointReadsAgainAfterReconnecting()
        {
            // The listener stays open across both connects so the reconnect below finds it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
                var client = new TcpEndPoint();
                ConnectedResult? result = null;
                bool disconnected = false;
                ProtocolBase atClient = null;
                client.Connected += (s, e) => result = e.result;
                client.Disconnected += (s, e) => disconnected = true;
                client.ProtocolReceived += (s, e) => atClient = e.protocol;
                client.StartConnect("127.0.0.1", port, 5000);
                Pump(() => result != null, client);
                using (TcpClient first = listener.AcceptTcpClient())
                {
                    // A length of 5 followed by 5 bytes that are no zlib data.
                    first.GetStream().Write(new byte[] { 5, 0, 0, 0, 1, 2, 3, 4, 5 }, 0, 9);
                    Pump(() => disconnected, client);
                }
                Assert.Equal(TcpEndPoint.SOCKSETSTATE.SOCKET_NULL, client.SocketStatus);

                // Cleared so the next Pump waits for the new Connected event, not the one from the
                // first connect.
                result = null;
                client.StartConnect("127.0.0.1", port, 5000);
                Pump(() => result != null, client);
                Assert.Equal(ConnectedResult.Success, result);
                var server = new TcpEndPoint(listener.AcceptTcpClient(), 1);
                server.SendProtocol(new M2C_MapLogin());
                Pump(() => atClient != null, server, client);
                // Receiving here shows that the corrupt frame left no stale read state behind
                // after the reconnect.
                Assert.IsType<M2C_MapLogin>(atClient);
                client.Disconnect();
                server.Disconnect();
                client.Think();
                server.Think();
            }
            finally
            {
                listener.Stop();
            }
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            // Stream.ReadExactly blocks until all count bytes arrive and throws if the stream ends
            // first.
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }
    }
}
