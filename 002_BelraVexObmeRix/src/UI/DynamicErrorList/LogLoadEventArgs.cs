/*
 * Event data that carries one log path, set in the constructor and read-only afterwards.
 */
using System;

namespace BelraVex.ObmeRix.UI.DynamicErrorList
{
	public class LogLoadEventArgs : EventArgs
	{
		private readonly string _logPath;
		public LogLoadEventArgs(string logPath)
		{
			_logPath = logPath;
		}

		public string LogPath
		{
			get { return _logPath; }
		}
	}
}
