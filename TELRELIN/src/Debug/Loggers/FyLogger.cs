using System.Collections.Generic;

namespace TELRELIN.Debug.Loggers
{
    /// <summary>
    /// Shared logger; every message goes to each attached target.
    /// </summary>
    public class FyLogger
    {
        static readonly FyLogger m_Instance = new FyLogger();
        public static FyLogger Instance { get { return m_Instance; } }

        readonly List<ILogTarget> m_Targets = new List<ILogTarget>();

        public void AttachTarget(ILogTarget target)
        {
            lock (m_Targets)
                m_Targets.Add(target);
        }

        /// <summary>
        /// With args, msg is a string.Format pattern; without, it is written as it is.
        /// </summary>
        public void Error(string msg, params object[] args)
        {
            Write(Priority.Error, msg, args);
        }

        void Write(Priority priority, string msg, object[] args)
        {
            if (args != null && args.Length > 0)
                msg = string.Format(msg, args);
            ILogTarget[] targets;
            lock (m_Targets)
                targets = m_Targets.ToArray();
            foreach (ILogTarget target in targets)
                target.Log(priority, msg);
        }
    }
}
