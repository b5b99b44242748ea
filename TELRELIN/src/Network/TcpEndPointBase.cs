/*
 * Runs one TCP client connection as a state machine that the caller advances by calling Think
 * repeatedly: StartConnect arms it, Think resolves the host, connects, retries until the timeout,
 * polls for data and tears the socket down. Each message travels as a 4-byte length header
 * followed by a zlib-compressed payload. Sends are chained tasks so they go out in order. Reads
 * are single BeginRead calls whose callback reassembles frames in m_readPacketQueue and appends
 * decoded protocols to m_ReceivedProtocolList under m_SyncProtocolList. Subclasses react through
 * the VC_ virtual hooks.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using TELRELIN.Debug.Loggers;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using Ionic.Zlib;

namespace TELRELIN.Network
{
	public class TcpEndPointBase
	{
		protected enum PROTOCOL_TYPE : byte
		{
			BINARY,
			KEEPALIVE_PING,
			KEEPALIVE_PONG
		}

		/// <summary>
		/// Lifecycle: NULL -&gt; PRECONNECTING (StartConnect) -&gt; CONNECTING -&gt; CONNECT, then
		/// CLOSING or ERRORCLOSING, which Think turns back into NULL.
		/// </summary>
		public enum SOCKSETSTATE
		{
			SOCKET_NULL,
			SOCKET_CREATE,
			SOCKET_PRECONNECTING,
			SOCKET_CONNECTING,
			SOCKET_CONNECT,
			SOCKET_CLOSING,
			SOCKET_ERRORCLOSING,
		}

		public SOCKSETSTATE SocketStatus { get { return m_socketstate;} }

		/// <summary>
		/// Byte count of the length header in front of every frame, written and read with
		/// BitConverter's byte order.
		/// </summary>
		public const int PACK_SIZE_BIT = 4;
		public const int PACK_BUFFER_SIZE = 1024 * 4 - 1;
		public const int MAX_LOST_KEEP_ALIVE_MULTIPLY = 40;
		public const int KEEP_ALIVE_DUR_SEC = 15;
		private DateTime m_keepAliveLastRecv;
		private DateTime m_keepAliveLastSend;
		private TcpClient m_socket;

		public string m_RemoteConnectingIP;
		public UInt16 m_RemoteConnectingPort;
		public DateTime m_ConnectStartTime;
		protected Int32 m_ConnectTimeOutTime;

		protected DateTime m_LastDoing;

		private SOCKSETSTATE m_socketstate;

		public TcpEndPointBase() : this(new TcpClient())
		{

		}

		private IAsyncResult m_Aysncs;

		/// <summary>
		/// True while no BeginRead is outstanding; Think starts a read only when it is set, so at
		/// most one read runs at a time.
		/// </summary>
		internal volatile Boolean m_NetworkStreamAcceptFlag = false;
		/// <summary>
		/// Payload length of the frame being assembled, or 0 when the next header has not been
		/// parsed yet.
		/// </summary>
		internal int currentReadPacketSize = 0;
		internal Queue<byte> m_readPacketQueue = new Queue<byte>();

		protected readonly Object m_SyncProtocolList = new Object();
		protected List<ProtocolBase> m_ReceivedProtocolList = new List<ProtocolBase>();

		private readonly Object m_SyncWriteStream = new Object();
		// Each send runs after the one before it, so messages arrive in the order they were sent.
		private Task m_SendChain = Task.CompletedTask;

		public TcpEndPointBase(TcpClient tcpClient)
		{
			m_socket = tcpClient;
			m_socket.NoDelay = true;

			m_keepAliveLastRecv = DateTime.Now;
			m_keepAliveLastSend = DateTime.Now;

			m_NetworkStreamAcceptFlag = true;

			m_socketstate = SOCKSETSTATE.SOCKET_NULL;
		}

		/// <summary>
		/// Takes the upper 32 bits of id and reads their BitConverter bytes as an IPv4 address; on
		/// a little-endian machine, id 0x0100007F00000000 gives bytes 7F 00 00 01, which is
		/// 127.0.0.1.
		/// </summary>
		public static string GetRemoteIPAddress(UInt64 id)
		{
			return new System.Net.IPAddress(BitConverter.GetBytes((uint)(id / 65536 / 65536))).ToString();
		}

		public bool IsConnect()
		{
			return IsConnected;
		}

		public bool IsConnected
		{
			get { return (SocketStatus == SOCKSETSTATE.SOCKET_CONNECT); }
		}

		/// <summary>
		/// The field is updated before the hook runs, so VC_SocketStatusChenge already sees the new
		/// SocketStatus.
		/// </summary>
		protected void SetSocketStatus(SOCKSETSTATE next)
		{
			SOCKSETSTATE old = m_socketstate;
			m_socketstate = next;
			VC_SocketStatusChenge(old, next);
		}
		public virtual void VC_SocketStatusChenge(SOCKSETSTATE old, SOCKSETSTATE next)
		{
		}

		public virtual bool VC_RecvBinary(byte[] binary, int size)
		{
			return true;
		}
		public virtual void VC_ConnectResult(ConnectedResult result)
		{
		}
		public virtual void VC_DisConnect(int errorcode)
		{
		}
		public virtual void VC_Exception(Exception e)
		{
		}

		/// <summary>
		/// Frames are dropped silently unless connected; recording the send time here also pushes
		/// back the next keep-alive Pong.
		/// </summary>
		public void SendProtocol(ProtocolBase protocol)
		{
			if (SocketStatus != SOCKSETSTATE.SOCKET_CONNECT) return;
			m_keepAliveLastSend = DateTime.Now;
			
			// Each send is appended to m_SendChain, so packing, compression and writing run one
			// after another on the thread pool, even when SendProtocol is called from several
			// threads.
			lock (m_SyncWriteStream) m_SendChain = m_SendChain.ContinueWith((st) =>
			{
				try
				{
					protocol.Pack();
					byte[] tmp = protocol.Data;
				
					tmp = ZlibStream.CompressBuffer(tmp);
					if (tmp.Length > Int32.MaxValue) return;
					// Frame layout: 4-byte compressed length, then the compressed bytes; a 20-byte
					// compressed payload yields a 24-byte frame.
					byte[] outBinary = new byte[PACK_SIZE_BIT + tmp.Length];
					byte[] len = BitConverter.GetBytes(tmp.Length);
					Buffer.BlockCopy(len, 0, outBinary, 0, PACK_SIZE_BIT);
					Buffer.BlockCopy(tmp, 0, outBinary, PACK_SIZE_BIT, tmp.Length);
					if (m_socket.GetStream().CanWrite)
					{
						lock (m_SyncWriteStream) { m_socket.GetStream().Write(outBinary, 0, outBinary.Length); }
					}
	
				}
				catch (Exception e)
				{
					FyLogger.Instance.Error(e.ToString());
				}
			});
		}

		/// <summary>
		/// Advances the state machine one step and returns false on the step where a connect
		/// attempt fails or times out, or the connection is torn down.
		/// </summary>
		public virtual bool Think()
		{

			switch (SocketStatus)
			{
				case SOCKSETSTATE.SOCKET_NULL:
					break;
				case SOCKSETSTATE.SOCKET_CREATE:
					break;
				case SOCKSETSTATE.SOCKET_PRECONNECTING:
                    // The state moves to CONNECTING first, so a DNS failure below can move it back
                    // to NULL.
                    SetSocketStatus(SOCKSETSTATE.SOCKET_CONNECTING);

					IPAddress ipv6_addr;
					try
					{
						ipv6_addr = Dns.GetHostAddresses(m_RemoteConnectingIP).FirstOrDefault();
					}
					catch (SocketException)
					{
						SetSocketStatus(SOCKSETSTATE.SOCKET_NULL);
						VC_ConnectResult(ConnectedResult.Failure);
						return false;
					}

					// Only an IPv6 first address gets a new socket of that family; otherwise the
					// existing socket, or a fresh default one if a failed attempt cleared it, is
					// used.
					if (ipv6_addr != null && ipv6_addr.AddressFamily == AddressFamily.InterNetworkV6)
					{
						m_socket = new TcpClient(ipv6_addr.AddressFamily);
					}

					if (m_socket == null)
					{
						m_socket = new TcpClient();
						m_socket.NoDelay = true;
					}

					// BeginConnect is given the host name again, not the resolved address;
					// completion is polled in the CONNECTING case, not handled in a callback.
					m_Aysncs = m_socket.BeginConnect(m_RemoteConnectingIP, m_RemoteConnectingPort, null, this);
					break;
				case SOCKSETSTATE.SOCKET_CONNECTING:
					if (m_Aysncs.IsCompleted)
					{
						if (m_socket.Connected)
						{
							m_keepAliveLastRecv = DateTime.Now;
							SetSocketStatus(SOCKSETSTATE.SOCKET_CONNECT);
							VC_ConnectResult(ConnectedResult.Success);
						}
						else
						{
							try
							{
								// EndConnect is called only to finish the failed attempt; its
								// exception is discarded because the retry or timeout below
								// decides the result.
								m_socket.EndConnect(m_Aysncs);
							}
							catch
							{
							}
							m_socket.Close();
							m_socket = null;
							// Failed attempts loop back through PRECONNECTING until more than
							// m_ConnectTimeOutTime milliseconds have passed since StartConnect;
							// for example, with a 5000 ms timeout, a failure at 3 s retries and
							// one at 5.2 s reports TimeOut.
							if ((DateTime.Now - m_ConnectStartTime).TotalMilliseconds > m_ConnectTimeOutTime)
							{
								SetSocketStatus(SOCKSETSTATE.SOCKET_NULL);
								VC_ConnectResult(ConnectedResult.TimeOut);
								return false;
							}
							SetSocketStatus(SOCKSETSTATE.SOCKET_PRECONNECTING);
						}
					}
					break;
				case SOCKSETSTATE.SOCKET_CONNECT:
					try
					{
						// A socket that is readable but peeks zero bytes has been closed
						// gracefully by the peer.
						if (m_socket.Client.Poll(0, SelectMode.SelectRead))
						{
							byte[] checkConn = new byte[1];
							if (m_socket.Client.Receive(checkConn, SocketFlags.Peek) == 0)
							{
								SetSocketStatus(SOCKSETSTATE.SOCKET_CLOSING);
								break;
							}
						}
					}
					catch
					{
						SetSocketStatus(SOCKSETSTATE.SOCKET_ERRORCLOSING);
						break;
					}

					// If nothing has arrived for 600 seconds, the connection is closed as idle;
					// the timestamp is refreshed each time a read is started.
					if (DateTime.Compare(m_keepAliveLastRecv.AddSeconds(600), DateTime.Now) < 0)
					{
						SetSocketStatus(SOCKSETSTATE.SOCKET_CLOSING);
					}
					else
					{
						if (m_NetworkStreamAcceptFlag)
						{
							if (m_socket.GetStream().CanRead && m_socket.GetStream().DataAvailable)
							{
								m_keepAliveLastRecv = DateTime.Now;
								m_NetworkStreamAcceptFlag = false;
								// The buffer travels to ReadCallBack in AsyncState with the
								// endpoint, because the callback is static.
								byte[] ReceiveBuffer = new byte[65535];
								m_socket.GetStream().BeginRead(ReceiveBuffer, 0, ReceiveBuffer.Length, new AsyncCallback(ReadCallBack), new object[] { this, ReceiveBuffer });
							}
						}

						// When nothing has been sent for KEEP_ALIVE_DUR_SEC (15 s), a Pong goes
						// out so the peer sees traffic.
						if ((DateTime.Now - m_keepAliveLastSend).TotalSeconds >= KEEP_ALIVE_DUR_SEC)
						{
							ProtocolBase p = new Pong();
							SendProtocol(p);
						}
					}
					break;
				case SOCKSETSTATE.SOCKET_CLOSING:
					try
					{
						m_socket.GetStream().Close();
					}
					catch
					{
					}
					try
					{
						m_socket.Close();
					}
					catch
					{
					}
					m_socket = null;
					SetSocketStatus(SOCKSETSTATE.SOCKET_NULL);
					// 0 marks an orderly close; the ERRORCLOSING case reports 1.
					VC_DisConnect(0);
					return false;
				case SOCKSETSTATE.SOCKET_ERRORCLOSING:
					try
					{
						m_socket.GetStream().Close();
					}
					catch { }
					try
					{
						m_socket.Close();
					}
					catch
					{
					}
					m_socket = null;
					SetSocketStatus(SOCKSETSTATE.SOCKET_NULL);
					VC_DisConnect(1);
					return false;
			}
			return true;
		}

		/// <summary>
		/// Runs on the I/O completion thread; it appends the received bytes to the queue and
		/// extracts as many whole frames as the queue holds, leaving any partial frame for the next
		/// read.
		/// </summary>
		public static void ReadCallBack(IAsyncResult ar)
		{
			TcpEndPointBase connection = (TcpEndPointBase)((object[])ar.AsyncState)[0];
			byte[] buffer = (byte[])((object[])ar.AsyncState)[1];

			int recvbytes;
			try
			{
				recvbytes = connection.m_socket.GetStream().EndRead(ar);
			}
			catch
			{
				// Closed by Think during the read, or a read error: the same end as a bad frame.
				connection.m_readPacketQueue.Clear();
				connection.currentReadPacketSize = 0;
				connection.m_NetworkStreamAcceptFlag = true;
				// A close that Think already carried out has moved the state away from CONNECT, so
				// the state is changed only while still connected.
				if (connection.SocketStatus == SOCKSETSTATE.SOCKET_CONNECT)
					connection.SetSocketStatus(SOCKSETSTATE.SOCKET_ERRORCLOSING);
				return;
			}
			for(int i = 0; i < recvbytes; ++i)
				connection.m_readPacketQueue.Enqueue(buffer[i]);

			// The header is copied without being dequeued; it stays in the queue until the whole
			// frame is present, while currentReadPacketSize remembers the parsed length.
			while (connection.m_readPacketQueue.Count > 0)
			{
				if (connection.currentReadPacketSize == 0)
				{
					if (connection.m_readPacketQueue.Count >= PACK_SIZE_BIT)
					{
						byte[] binsize = new byte[PACK_SIZE_BIT];
						var queueit = connection.m_readPacketQueue.ToArray();
						for (int i = 0; i < PACK_SIZE_BIT; ++i)
							binsize[i] = queueit[i];
						connection.currentReadPacketSize = BitConverter.ToInt32(binsize, 0);
					}
					else
					{
						break;
					}
				}

				int packsize = connection.currentReadPacketSize;

				// A negative length, or one too large to add the header to, cannot be a valid
				// frame, so the stream is abandoned.
				if (packsize < 0 || packsize > Int32.MaxValue - PACK_SIZE_BIT)
				{
					connection.m_readPacketQueue.Clear();
					connection.currentReadPacketSize = 0;
					connection.m_NetworkStreamAcceptFlag = true;
					connection.SetSocketStatus(SOCKSETSTATE.SOCKET_ERRORCLOSING);
					return;
				}

				// Example: a 10-byte payload needs 14 queued bytes; with only 12 queued, the loop
				// stops and waits for more data.
				if (connection.m_readPacketQueue.Count >= PACK_SIZE_BIT + packsize)
				{
					byte[] templatebin = new byte[PACK_SIZE_BIT + packsize];
					for (int i = 0; i < PACK_SIZE_BIT + packsize; ++i)
						templatebin[i] = connection.m_readPacketQueue.Dequeue();

					byte[] recv = new byte[packsize];
					Buffer.BlockCopy(templatebin, PACK_SIZE_BIT, recv, 0, packsize);
					ProtocolBase p;
					try
					{
						// A decompression or decode failure closes the connection as an error
						// instead of skipping the frame, because the stream position can no longer
						// be trusted.
						byte[] decBin = ZlibStream.UncompressBuffer(recv);
						p = ProtocolBaseUtillity.CreateProtocolByBinary(decBin);
					}
					catch
					{
						connection.m_readPacketQueue.Clear();
						connection.currentReadPacketSize = 0;
						connection.m_NetworkStreamAcceptFlag = true;
						connection.SetSocketStatus(SOCKSETSTATE.SOCKET_ERRORCLOSING);
						return;
					}
					connection.currentReadPacketSize = 0;
					// Pong frames only keep the connection alive and never reach the received
					// list.
					if (p.ID != ProtocolID.Pong)
					{
						connection.AddProtocolToList(p);
					}
				}
				else
				{
					break;
				}
			}
			// Allows Think to start the next read only after all complete frames have been
			// consumed.
			connection.m_NetworkStreamAcceptFlag = true;

		}

		private void AddProtocolToList(ProtocolBase p)
		{
			lock (m_SyncProtocolList)
			{
				m_ReceivedProtocolList.Add(p);
			}
		}

		/// <summary>
		/// Refused unless the endpoint is idle; the connection itself is opened by later Think
		/// calls.
		/// </summary>
		public virtual NetworkError StartConnect(string ipaddr, UInt16 port, Int32 connecttimeout)
		{
			if (SocketStatus != SOCKSETSTATE.SOCKET_NULL)
				return NetworkError.InvalidStatus;

			m_RemoteConnectingIP = ipaddr;
			m_RemoteConnectingPort = port;
			m_ConnectStartTime = DateTime.Now;
			m_ConnectTimeOutTime = connecttimeout;
			m_LastDoing = DateTime.Now;

			SetSocketStatus(SOCKSETSTATE.SOCKET_PRECONNECTING);

			return NetworkError.Success;
		}



		/// <summary>
		/// Unlike StartConnect, this does not check the current state before rearming the connect
		/// sequence.
		/// </summary>
		public virtual NetworkError RestartConnect(string ipaddr, UInt16 port, Int32 connecttimeout)
		{
			m_RemoteConnectingIP = ipaddr;
			m_RemoteConnectingPort = port;
			m_ConnectStartTime = DateTime.Now;
			m_ConnectTimeOutTime = connecttimeout;
			m_LastDoing = DateTime.Now;

			SetSocketStatus(SOCKSETSTATE.SOCKET_PRECONNECTING);

			return NetworkError.Success;
		}

		/// <summary>
		/// Only requests the close; the socket is released and VC_DisConnect runs on the next
		/// Think.
		/// </summary>
		public NetworkError CloseConnect()
		{
			if (SocketStatus == SOCKSETSTATE.SOCKET_NULL)
				return NetworkError.InvalidStatus;

			Close();

			return NetworkError.Success;
		}

		protected void Close()
		{
			SetSocketStatus(SOCKSETSTATE.SOCKET_CLOSING);
		}

		/// <summary>
		/// Moves to ERRORCLOSING before notifying, so the hook sees the error state.
		/// </summary>
		private void SocketExceptionError(Exception e)
		{
			SetSocketStatus(SOCKSETSTATE.SOCKET_ERRORCLOSING);
			VC_Exception(e);
		}
	}
}
