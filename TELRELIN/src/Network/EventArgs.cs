using System;

namespace TELRELIN.Network
{
    /// <summary>
    /// Connectedイベント発生時の情報を格納します。
    /// </summary>
    public class ConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// 接続結果
        /// </summary>
        public ConnectedResult result;

        /// <summary>
        /// 接続先のエンドポイントのポート番号およびIPアドレス
        /// </summary>
        public TcpEndPoint remoteEndPoint;

        /// <summary>
        /// Connectedイベント発生時の情報を初期化します。
        /// </summary>
        /// <param name="result">接続結果</param>
        /// <param name="remoteEndPoint">接続先のエンドポイントのポート番号およびIPアドレス</param>
        public ConnectedEventArgs(ConnectedResult result, TcpEndPoint remoteEndPoint)
        {
            // remoteEndPoint is the endpoint that raised the event, not a copy.
            this.result = result;
            this.remoteEndPoint = remoteEndPoint;
        }
    }

    /// <summary>
    /// DisConnectedイベント発生時の情報を格納します。
    /// </summary>
    public class DisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// 接続していた順のエンドポイントのポート番号およびIPアドレス
        /// </summary>
        public TcpEndPoint remoteEndPoint;
        
        /// <summary>
        /// DisConnectedイベント発生時の情報を初期化します。
        /// </summary>
        /// <param name="remoteEndPoint">接続していた順のエンドポイントのポート番号およびIPアドレス</param>
        public DisconnectedEventArgs(TcpEndPoint remoteEndPoint)
        {
            // The endpoint that was closed; it can still be read after the disconnect.
            this.remoteEndPoint = remoteEndPoint;
        }
    }

    /// <summary>
    /// BinaryReceivedイベント発生時の情報を格納します。
    /// </summary>
    public class BinaryReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 送信元のエンドポイントのポート番号およびIPアドレス
        /// </summary>
        public TcpEndPoint remoteEndPoint;
        
        /// <summary>
        /// 送信されてきたバイナリデータ
        /// </summary>
        public byte[] binary;
        
        /// <summary>
        /// 送信されてきたバイナリデータのサイズ
        /// </summary>
        public int size;

        /// <summary>
        /// BinaryReceivedイベント発生時の情報を初期化します。
        /// </summary>
        /// <param name="remoteEndPoint">送信元のエンドポイントのポート番号およびIPアドレス</param>
        /// <param name="binary">送信されてきたバイナリデータ</param>
        /// <param name="size">送信されてきたバイナリデータのサイズ</param>
        public BinaryReceivedEventArgs(TcpEndPoint remoteEndPoint, byte[] binary, int size)
        {
            // size is passed separately because binary may be larger than the data that was
            // received.
            this.remoteEndPoint = remoteEndPoint;
            this.binary = binary;
            this.size = size;
        }
    }

    /// <summary>
    /// ProtocolReceivedイベント発生時の情報を格納します。
    /// </summary>
    public class ProtocolReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// 送信元のエンドポイントのポート番号およびIPアドレス
        /// </summary>
        public TcpEndPoint remoteEndPoint;
        
        /// <summary>
        /// 受信したプロトコル
        /// </summary>
        public ProtocolBase protocol;

        /// <summary>
        /// ProtocolReceivedイベント発生時の情報を初期化します。
        /// </summary>
        /// <param name="remoteEndPoint">送信元のエンドポイントのポート番号およびIPアドレス</param>
        /// <param name="p">受信したプロトコル</param>
        public ProtocolReceivedEventArgs(TcpEndPoint remoteEndPoint, ProtocolBase p)
        {
            this.remoteEndPoint = remoteEndPoint;
            // The protocol is already unpacked when handed to handlers.
            protocol = p;
        }
    }
    
    /// <summary>
    /// ExceptionRecivedイベント発生時の情報を格納します。
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// 発生したエラー
        /// </summary>
        public Exception Exception;

        /// <summary>
        /// ExceptionRecivedイベント発生時の情報を初期化します。
        /// </summary>
        /// <param name="exception">発生したエラー</param>
        public ExceptionEventArgs(Exception exception)
        {
            // Handlers get the exception as caught; it has not been rethrown.
            this.Exception = exception;
        }
    }
}
