using UnityEngine;
using System;

namespace PelteTo
{
	/// <summary>
	/// One entry of the Log. feedback and logType may be changed afterwards to update a live entry (e.g. a download's progress).
	/// </summary>
	public class LogItem
	{
		public string feedback;
		public string category;
		public LogType logType;
		public DateTime time;

		public LogItem(string feedback, string category, LogType logType)
		{
			this.feedback = feedback;
			this.category = category;
			this.logType = logType;
			this.time = DateTime.Now;
		}

		public override string ToString()
		{
			return string.Format("[{0:HH:mm:ss}] {1} ({2}): {3}", time, logType, category, feedback);
		}
	}
}
