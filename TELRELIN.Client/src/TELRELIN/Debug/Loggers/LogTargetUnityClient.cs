/*
 * Sends log messages to the Unity console and appends notices, warnings and errors to one text
 * file per day in the app's persistent data folder.
 */
namespace TELRELIN.Debug.Loggers
{
	public class LogTargetUnityClient : ILogTarget
	{
		readonly string LogsDirectoryPath = UnityEngine.Application.persistentDataPath	+ "/logs/";

		public LogTargetUnityClient()
		{
		}

		/// <summary>
		/// The priority is not used; the message goes straight to the Unity console.
		/// </summary>
		public void Log(Priority priority, string msg)
		{
			UnityEngine.Debug.Log(msg);
		}

		#region ILogTarget implementation

		public void Notice (string message)
		{
			AddToConsole(message, "Notice");
			Write(message, "Notice");
		}

		public void Warning (string message)
		{
			UnityEngine.Debug.LogWarning(message);

			AddToConsole(message, "Warning");
			Write(message, "Warning");
		}

		public void Error (string message)
		{
			UnityEngine.Debug.LogError(message);

			AddToConsole(message, "Error");
			Write(message, "Error");
		}

		#endregion
		
		void AddToConsole(string message, string type)
		{
		}

		/// <summary>
		/// Creates the folder when needed and opens that day's yyyyMMdd.log in append mode for each
		/// line, closing it right away; lines read like "[Warning] message".
		/// </summary>
		void Write(string message, string type)
		{
			if(!System.IO.Directory.Exists(LogsDirectoryPath))
				System.IO.Directory.CreateDirectory(LogsDirectoryPath);

			using(var writer = new System.IO.StreamWriter(LogsDirectoryPath + System.DateTime.Now.ToString("yyyyMMdd") + ".log", true))
			{
				writer.WriteLine("[" + type + "] " + message);
			}
		}
	}

}
