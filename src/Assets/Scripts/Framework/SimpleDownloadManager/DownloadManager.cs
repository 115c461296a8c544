using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
	/// <summary>
	/// A download queue keyed by URL: a URL asked for twice is downloaded once, and its WWW is kept for every asker
	/// (with useCache off, a finished download is fetched again when asked for again). A failed one is retried.
	/// </summary>
	public class DownloadManager : Controller
	{
		static DownloadManager _use;
		public static DownloadManager use
		{
			get
			{
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<DownloadManager>();
				}
				return _use;
			}
		}

		public bool useCache = true;
		public int maxSimultaneousDownloads = 4;

		private List<string> queue = new List<string>();
		private Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();

		public void StartDownload(string url)
		{
			WWW www;
			if (downloads.TryGetValue(url, out www))
			{
				if (!www.isDone || (useCache && string.IsNullOrEmpty(www.error)))
					return;
				downloads.Remove(url);
			}
			if (!queue.Contains(url))
				queue.Add(url);
		}

		public WWW GetWWW(string url)
		{
			WWW www;
			downloads.TryGetValue(url, out www);
			return www;
		}

		public bool IsUrlRequested(string url)
		{
			return queue.Contains(url) || downloads.ContainsKey(url);
		}

		void Update()
		{
			int active = 0;
			foreach (WWW www in downloads.Values)
			{
				if (!www.isDone)
					active++;
			}

			while (queue.Count > 0 && active < maxSimultaneousDownloads)
			{
				string url = queue[0];
				queue.RemoveAt(0);
				downloads[url] = new WWW(url);
				active++;
				Debug.Log("DownloadManager - started " + url);
			}
		}
	}
}
