using System.Net.Sockets;
using TELRELIN.Debug;

namespace TELRELIN.Network
{
	/// <summary>
	/// 连接结果
	/// </summary>
    public enum ConnectedResult
    {
		/// <summary>
		/// 连接成功
		/// </summary>
        Success,
		/// <summary>
		/// 超时
		/// </summary>
        TimeOut,
		/// <summary>
		/// 连接失败
		/// </summary>
        Failure
    }

	/// <summary>
	/// 网络错误
	/// </summary>
    public enum NetworkError
    {
		/// <summary>
		/// 没有异常
		/// </summary>
        None,
		/// <summary>
		/// 成功
		/// </summary>
        Success,
		/// <summary>
		/// 无效的状态
		/// </summary>
		InvalidStatus,
		/// <summary>
		/// 意料之外的异常
		/// </summary>
        APIExcepted,
		/// <summary>
		/// 数据超长
		/// </summary>
        Overflow,
		/// <summary>
		/// Socket错误
		/// </summary>
        SocketError
    }
}
