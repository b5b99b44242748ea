namespace TELRELIN.Debug.Loggers
{
    /// <summary>
    /// Log sink; each implementation decides where a message goes for a given priority.
    /// </summary>
    public interface ILogTarget
    {
        /// <summary>
        /// 输出一条日志
        /// </summary>
        /// <param name="priority">优先级</param>
		/// <param name="msg">消息</param>
        void Log(Priority priority, string msg);
    }
}
