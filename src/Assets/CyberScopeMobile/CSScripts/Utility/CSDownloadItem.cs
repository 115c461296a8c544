/*
 * Tracks one URL fetch and the state a caller polls while it runs. DoDownload must be run as a
 * coroutine (DownloadManager starts it with StartCoroutine). It marks the item as downloading and
 * copies the WWW request's progress every frame until the request is done. Then it stores the
 * error, bytes and text, waits one more frame, and only after that sets isFinished. The getters
 * expose this state read-only.
 */
using UnityEngine;
using System.Collections;

public class CSDownloadItem
{
		//	item info
		public string url;
		public string discription;

		//	state vars
		private bool _isDownloading;
		private bool _isFinished;
		/// <summary>
		/// Ranges 0 to 1 as reported by WWW, and is forced to 1 once finished.
		/// </summary>
		private float _progress;
		private byte[] _wwwBytes;
		private string _errorString = string.Empty;
		private string _wwwText = string.Empty;

		public CSDownloadItem (string fullURL, string disc)
		{
				url = fullURL;
				discription = disc;
		}

		public bool isDownloading {
				get {
						return _isDownloading;
				}
		}

		public bool isFinished {
				get {
						return _isFinished;
				}
		}

		public float progress {
				get {
						return _progress;
				}
		}

		public string errorString {
				get {
						return _errorString;
				}
		}

		public string wwwText {
				get {
						return _wwwText;
				}
		}

		public byte[] wwwBytes {
				get {
						return _wwwBytes;
				}
		}

		//	fetch the item and keep its text and bytes
		public IEnumerator DoDownload ()
		{
				_isDownloading = true;
				_isFinished = false;
				_progress = 0f;
				LogManager.AddLogItem ("Downloading " + url, "CSDownloadItem/DoDownload");

				WWW request = new WWW (url);
				while (! request.isDone) {
						_progress = request.progress;
						yield return null;
				}

				if (request.error == null) {
						_errorString = string.Empty;
				} else {
						// Appends rather than replaces, so errors from repeated runs on one item
						// pile up until a run succeeds and empties the string.
						_errorString += request.error;
						LogManager.AddError ("WWW error: " + request.error, "CSDownloadItem/DoDownload");
						Debug.Log ("error");
				}

				// Bytes and text are kept even when the request failed.
				_wwwBytes = request.bytes;
				_wwwText = request.text;
				yield return null;

				_isDownloading = false;
				_isFinished = true;
				_progress = 1f;
		}
}
