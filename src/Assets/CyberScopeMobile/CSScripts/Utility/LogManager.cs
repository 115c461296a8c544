/*
 * Static logging helpers that pass each message to Unity's console at error, warning or info
 * level, with the owner appended after " -- ". There is also a show flag that lockLog can hold on,
 * and a LogItem record type.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LogManager
{
		//	log vars
		public static List<LogItem> logList = new List<LogItem> ();
		private static bool _showLog = false;
		public static bool lockLog = false;

		/// <summary>
		/// While lockLog is true, the getter returns true and the setter stores true whatever value
		/// it is given.
		/// </summary>
		public static bool showLog {
				get {
						if (lockLog) {
								return true;
						} else {
								return _showLog;
						}
				}
				set {
						if (lockLog) {
								_showLog = true;
						} else {
								_showLog = value;
						}
				}
		}

		//	error catching
		public static void AddError (string discription, string owner)
		{
				Debug.LogError (discription + " -- " + owner);
		}

		public static void AddWarning (string discription, string owner)
		{
				Debug.LogWarning (discription + " -- " + owner);
		}

		public static void AddLogItem (string discription, string owner)
		{
				Debug.Log (discription + " -- " + owner);
		}

		//	nested class
		public class LogItem
		{
				public int frame;
				public string type;
				public string disc;
				public string owner;

				public LogItem (string iType, string iDisc, string iOwner)
				{
						frame = Time.frameCount;
						type = iType;
						disc = iDisc;
						owner = iOwner;
				}

				public override string ToString ()
				{
						// For example, type "Error", disc "x" and owner "y" give "Error: x from
						// y".
						return type + ": " + disc + " from " + owner;
				}
		}
}
