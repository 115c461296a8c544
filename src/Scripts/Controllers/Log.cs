/*
 * Gathers entries in memory in the order they arrive. Awake hooks Unity's log callback so every
 * Debug message joins logItems, and LogEvent adds the code's own entries. GetLogText renders them
 * one line each, for the clipboard and for Log.txt in the user's application data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PelteTo
{
	/// <summary>
	/// The application's log: every Debug message (through Application.logMessageReceived) and the events the code
	/// logs itself, for the log window, the launch-failure dump, the clipboard and the log file.
	/// </summary>
	public class Log : Controller
	{
		static Log _use;
		public static Log use
		{
			get
			{
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<Log>();
				}
				return _use;
			}
		}

		public static void Init()
		{
			if (_use != null)
				return;
			_use = rootGO.AddComponent<Log>();
		}

		public List<LogItem> logItems = new List<LogItem>();

		void Awake()
		{
			Application.logMessageReceived += HandleLogMessage;
		}

		/// <summary>
		/// Unhooked here so a destroyed component stops receiving messages.
		/// </summary>
		void OnDestroy()
		{
			Application.logMessageReceived -= HandleLogMessage;
		}

		/// <summary>
		/// The stack trace is dropped and the category is always "Unity".
		/// </summary>
		void HandleLogMessage(string condition, string stackTrace, LogType type)
		{
			logItems.Add(new LogItem(condition, "Unity", type));
		}

		public LogItem LogEvent(string message, string category, LogType logType)
		{
			LogItem item = new LogItem(message, category, logType);
			logItems.Add(item);
			return item;
		}

		public void CopyToClipboard()
		{
			GUIUtility.systemCopyBuffer = GetLogText();
		}

		public void WriteLogToApplicationData()
		{
			string path = GetLogOutputPath();
			File.WriteAllText(path, GetLogText());
			// This message reaches the list through HandleLogMessage only after the file has been
			// written, so it is in logItems but not in the file.
			Debug.Log("Log written to " + path);
		}

		public string GetLogOutputPath()
		{
			return PathManager.use.userApplicationData + "/Log.txt";
		}

		string GetLogText()
		{
			StringBuilder text = new StringBuilder();
			foreach (LogItem item in logItems)
			{
				text.Append(item.ToString());
				text.Append("\n");
			}
			return text.ToString();
		}
	}
}
