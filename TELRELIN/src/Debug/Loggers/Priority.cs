namespace TELRELIN.Debug.Loggers
{
    /// <summary>
    /// 优先级
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// 通知
        /// </summary>
        Notice,
        /// <summary>
        /// 警告
        /// </summary>
        Warning,
        /// <summary>
        /// 错误
        /// </summary>
        Error,
    }
}
