/*
 * Attaches a LogTargetUnityClient target to the shared FyLogger during static initialization, so
 * it is attached once, and exposes that same instance.
 */
using TELRELIN.Debug.Loggers;
using UnityEngine;

namespace TELRELIN.Debug.Loggers
{
    public class UnityLogger
    {
        private static readonly FyLogger logger = InitializeLogger();

        public static FyLogger Instance { get { return logger; } }

        private static FyLogger InitializeLogger()
        {
            FyLogger.Instance.AttachTarget(new LogTargetUnityClient());
            return FyLogger.Instance;
        }
    }
}
