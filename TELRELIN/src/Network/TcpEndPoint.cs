/*
 * Wraps TcpEndPointBase as an event-driven endpoint. The base reports connect results, disconnects
 * and exceptions through the VC_ overrides, which raise Connected, Disconnected and Excepted.
 * Received protocols wait in a list inherited from the base until Think is called. Think empties
 * that list under a lock, raises ProtocolReceived once for each item on the calling thread, and
 * then runs the base Think.
 */
using System;
using System.Net.Sockets;

using TELRELIN.Network;

namespace TELRELIN.Network
{
    /// <summary>
    /// TCPによる、エンドポイント用のクラスです。
    /// </summary>
    public class TcpEndPoint : TcpEndPointBase
    {
        /// <summary>
        /// 接続が完了した時のイベント
        /// </summary>
        public event EventHandler<ConnectedEventArgs> Connected;
        /// <summary>
        /// Connectedイベントを発生させます。
        /// </summary>
        /// <param name="e">このイベントに関する情報を格納したオブジェクト</param>
        protected virtual void OnConnected(ConnectedEventArgs e)
        {
            // Handlers run synchronously on whichever thread calls this; nothing happens when no
            // handler is attached. The other On methods follow the same rule.
            if (Connected != null)
            {
                Connected(this, e);
            }
        }

        /// <summary>
        /// 切断された時のイベント
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        /// <summary>
        /// DisConnectedイベントを発生させます。
        /// </summary>
        /// <param name="e">このイベントに関する情報を格納したオブジェクト</param>
        protected virtual void OnDisConnect(DisconnectedEventArgs e)
        {
            if (Disconnected != null)
            {
                Disconnected(this, e);
            }
        }

        /// <summary>
        /// プロトコルを受け取った時のイベント
        /// </summary>
        public event EventHandler<ProtocolReceivedEventArgs> ProtocolReceived;
        /// <summary>
        /// ProtocolReceivedイベントを発生させます。
        /// </summary>
        /// <param name="e">このイベントに関する情報を格納したオブジェクト</param>
        protected virtual void OnProtocolReceived(ProtocolReceivedEventArgs e)
        {
            if (ProtocolReceived != null)
            {
                ProtocolReceived(this, e);
            }
        }

        /// <summary>
        /// エラーが発生した時のイベント
        /// </summary>
        public event EventHandler<ExceptionEventArgs> Excepted;
        /// <summary>
        /// Excepted イベントを発生させます。
        /// </summary>
        /// <param name="e">このイベントに関する情報を格納したオブジェクト</param>
        protected virtual void OnException(ExceptionEventArgs e)
        {
            if (Excepted != null)
            {
                Excepted(this, e);
            }
        }

        /// <summary>
        /// Set only by the constructor that takes an ID; the other constructors leave it at 0.
        /// </summary>
        public ulong ID { get; set; }

        /// <summary>
        /// 【非接続状態】
        /// 初期化します。
        /// </summary>
        public TcpEndPoint()
        	:base()
        {
            
        }
        
        /// <summary>
        /// 【接続済み状態】
        /// 既確立済みのＴＣＰ:IPを指定して初期化します。
        /// </summary>
        public TcpEndPoint(TcpClient tcpClient)
        	:base(tcpClient)
        {
            
        }

        public TcpEndPoint(TcpClient tcpClient, ulong ulID)
            :base(tcpClient)
        {
            // The ID is assigned before the socket status is set to SOCKET_CONNECT; the
            // single-argument constructor does neither.
            this.ID = ulID;
            //////////////////////////////////////////////////////////////////////////
            //真ん中のモード切り替えで、TcpEndPointのSocketSetStateを変更
            SetSocketStatus(SOCKSETSTATE.SOCKET_CONNECT);   
            
        }
        /// <summary>
        /// 接続を切断
        /// </summary>
        public void Disconnect()
        {
        	// Close is inherited from the base.
        	this.Close();
        }

        public override void VC_ConnectResult(ConnectedResult result)
        {
            this.OnConnected(new ConnectedEventArgs(result, this));
        }

        public override void VC_DisConnect(int errorcode)
        {
            // The error code is not passed on; handlers receive only this endpoint.
            this.OnDisConnect(new DisconnectedEventArgs(this));
        }

        public override void VC_Exception(Exception e)
        {
            this.OnException(new ExceptionEventArgs(e));
        }

        public override bool Think()
        {
            // Count is read without the lock as a quick check; a protocol added right afterwards
            // is delivered on the next call.
            if (m_ReceivedProtocolList.Count > 0)
            {
                ProtocolBase[] pb;

                // ToArray and Clear run inside one lock on m_SyncProtocolList, so nothing that
                // takes the same lock can add an item between them and have it cleared without
                // being delivered.
                lock (this.m_SyncProtocolList)
                {
                    pb = m_ReceivedProtocolList.ToArray();
                    m_ReceivedProtocolList.Clear();
                }
                // Events are raised after the lock is released and in list order, so handlers run
                // without holding m_SyncProtocolList.
                for (int i = 0; i < pb.Length; i++)
                {
                    this.OnProtocolReceived(new ProtocolReceivedEventArgs(this, pb[i]));
                }

            }
            // The return value is the result of the base Think.
            return base.Think();
        }
    }
}
