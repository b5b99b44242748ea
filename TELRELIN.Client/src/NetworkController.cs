/*
 * Wraps a TcpEndPoint in a MonoBehaviour so callers can connect, send and close from coroutines.
 * Endpoint events set connectStatus, and the connect and close coroutines poll it once per frame.
 * Received protocols and disconnects are forwarded to the OnReceiveProtocol and OnHandleDisconnect
 * delegates. Update calls the endpoint's Think every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using TELRELIN.Network;

public class NetworkController : MonoBehaviour 
{
	public enum ConnectStatus
	{
		IDLE,
		Connecting,
		Connected,
		FailedConnect,
		DisConnected,
	}
	
	/// <summary>
	/// Written by Awake, the connect coroutine and the endpoint event handlers; callers read it
	/// after awaiting a coroutine.
	/// </summary>
	public ConnectStatus connectStatus { get; private set; }
	
	void Awake()
	{
		connectStatus = ConnectStatus.IDLE;
	}
	
	// Update is called once per frame
	void Update () 
	{
		StartCoroutine(TcpEndPointThink());
	}

	#region Connect
	/// <summary>
	/// Closes any open socket first and waits for DisConnected, so each call starts from a fresh
	/// endpoint.
	/// </summary>
	public IEnumerator connectByIPandPortWithTimeout(string stIP, ushort usPort, int nTimeout)
	{
		if (null != m_TcpEndpoint)
		{
			if (m_TcpEndpoint.SocketStatus != TcpEndPoint.SOCKSETSTATE.SOCKET_NULL)
			{
				m_TcpEndpoint.CloseConnect();
				while (true)
				{
					if (connectStatus == ConnectStatus.DisConnected)
						break;
					
					yield return null;
				}
			}
		}
		
		IPAddress[] hostent = Dns.GetHostAddresses(stIP);
		IPAddress   first   = hostent.FirstOrDefault();
		// The TcpClient uses the address family of the first DNS result, so an IPv6-only host gets
		// an IPv6 socket.
		var tcpclient = new TcpClient(first.AddressFamily);
		m_TcpEndpoint = new TELRELIN.Network.TcpEndPoint(tcpclient);
		m_TcpEndpoint.Connected += OnConnect;
		m_TcpEndpoint.ProtocolReceived += OnRecvProtocol;
		m_TcpEndpoint.Excepted += OnException;
		m_TcpEndpoint.Disconnected += OnDisconnect;
		
		connectStatus = ConnectStatus.Connecting;
		// nTimeout is seconds; 10 becomes 10000 ms.
		m_TcpEndpoint.StartConnect(stIP, usPort, nTimeout * 1000);
		
		while (true)
		{
			// Waits for Connected, FailedConnect or DisConnected. An exception sets DisConnected,
			// which also ends this loop.
			if (connectStatus == ConnectStatus.Connected ||
				connectStatus == ConnectStatus.FailedConnect ||
				connectStatus == ConnectStatus.DisConnected)
			{
				break;
			}
			
			yield return null;
		}
	}
	
	#endregion
	
	#region Private Method
	void OnConnect(object sender, ConnectedEventArgs e)
	{
		if (e.result == ConnectedResult.Success)
		{
			connectStatus = ConnectStatus.Connected;
		}
		else
		{
			connectStatus = ConnectStatus.FailedConnect;
		}
	}
	
	void OnException(object sender, ExceptionEventArgs e)
	{
		connectStatus = ConnectStatus.DisConnected;
	}
	
	void OnDisconnect(object sender, DisconnectedEventArgs e)
	{
		connectStatus = ConnectStatus.DisConnected;
		
		// The delegate runs after the status change, so a coroutine polling for DisConnected can
		// finish on its next frame.
		OnHandleDisconnect();
	}
	
	void OnRecvProtocol(object sender, ProtocolReceivedEventArgs e)
	{
		OnReceiveProtocol(e.protocol);
	}
	
	#endregion
	
	/// <summary>
	/// Polls until DisConnected after closing; with no endpoint it ends at once.
	/// </summary>
	public IEnumerator CloseConnect()
	{
		if (m_TcpEndpoint != null)
		{
			m_TcpEndpoint.CloseConnect();
			while (true)
			{
				if (connectStatus == ConnectStatus.DisConnected)
				{
					break;
				}
				
				yield return null;
			}
		}
	}
	
	// 전송
	public void SendProtocol(TELRELIN.Network.ProtocolBase p)
	{
		if (m_TcpEndpoint != null)
		{
			m_TcpEndpoint.SendProtocol(p);
		}    
	}
	
	IEnumerator TcpEndPointThink()
	{
		if (m_TcpEndpoint != null)
		{
			m_TcpEndpoint.Think();
		}

		yield break;
	}
	
	
	private TcpEndPoint m_TcpEndpoint = null;
	
	// assigned protocol executor
	public Action<ProtocolBase> OnReceiveProtocol;
	public Action OnHandleDisconnect;
}
