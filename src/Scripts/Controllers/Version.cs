/*
 * Holds the running build's version, read in Awake, and drives the update flow through coroutines
 * whose outcomes are posted as NotificationCenter messages. CheckForUpdates fetches the feed and
 * keeps it only when it is newer. DownloadLatestInstaller then fetches this platform's installer
 * into the user's application data folder, and RunLatestInstaller opens the saved file. The
 * download must follow a check that found a newer version, and running must follow a finished
 * download, since each step reads the state the step before it stored.
 */
using UnityEngine;
using System.Collections;
using System.IO;

namespace PelteTo
{
	/// <summary>
	/// The running build's version (the VersionData TextAsset named by ProductManager.versionFileName), the check for a
	/// newer version against the update feed, and the download and start of its installer.
	/// </summary>
	public class Version : Controller
	{
		public enum ReleaseStatus
		{
			Alpha,
			Beta,
			Release
		}

		static Version _use;
		public static Version use
		{
			get
			{
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<Version>();
				}
				return _use;
			}
		}

		public static void Init()
		{
			if (_use != null)
				return;
			_use = rootGO.AddComponent<Version>();
		}

		public VersionData version;

		public string versionString
		{
			get { return version.GetVersionString(); }
		}

		private VersionDataLatestInstallers latestInstallers;
		private WWW installerDownload;
		private string latestInstallerPath = string.Empty;

		void Awake()
		{
			string versionFile = ProductManager.use.versionFileName;
			// Resources.Load takes the asset name without its extension.
			TextAsset ta = (TextAsset)Resources.Load(versionFile);
			if (ta == null)
			{
				Debug.LogError(versionFile + ".xml not found in the Resources");
			}
			else
			{
				version = Utilities.Deserialize<VersionData>(ta.text);
			}
			Debug.Log("Version " + version.GetVersionString() + " " + version.releaseStatus);
		}

		public void CheckForUpdates()
		{
			StartCoroutine(DoCheckForUpdates());
		}

		IEnumerator DoCheckForUpdates()
		{
			WWW www = new WWW(version.latestVersionUrl);
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("Error downloading the latest version xml: " + www.error);
				NotificationCenter.DefaultCenter().PostNotification(this, "CheckForUpdates_ErrorDownloadingXML", www.error);
				yield break;
			}

			VersionDataLatestInstallers latest = Utilities.Deserialize<VersionDataLatestInstallers>(www.text);
			if (latest == null)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "CheckForUpdates_ErrorDownloadingXML", "Could not read the latest version xml");
				yield break;
			}

			// Only a strictly newer feed is stored; an equal or older one leaves latestInstallers
			// as it was, so a newer version found earlier stays downloadable.
			if (IsNewer(latest.version, version))
			{
				latestInstallers = latest;
				Debug.Log("New version found: " + latest.GetVersionString());
				NotificationCenter.DefaultCenter().PostNotification(this, "CheckForUpdates_NewVersionFound", latest);
			}
			else
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "CheckForUpdates_CurrentlyUpToDate");
			}
		}

		/// <summary>
		/// Orders by major, then minor, then build; releaseStatus is not compared. For 1.3.0
		/// against 1.2.9, minor 3 &gt; 2 returns true before build is read, and equal versions
		/// return false.
		/// </summary>
		static bool IsNewer(VersionData a, VersionData b)
		{
			if (a.major != b.major)
				return a.major > b.major;
			if (a.minor != b.minor)
				return a.minor > b.minor;
			return a.build > b.build;
		}

		/// <summary>
		/// Empty before a check has found a newer version, and on platforms other than Windows,
		/// macOS and the Linux player; DoDownloadLatestInstaller reports that as no installer
		/// available.
		/// </summary>
		public string GetLatestInstallerAvailableUrl()
		{
			if (latestInstallers == null)
				return string.Empty;

			if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
				return latestInstallers.windowsInstallerUrl;
			if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
				return latestInstallers.osxInstallerUrl;
			if (Application.platform == RuntimePlatform.LinuxPlayer)
				return latestInstallers.linuxInstallerUrl;
			return string.Empty;
		}

		public void DownloadLatestInstaller()
		{
			StartCoroutine(DoDownloadLatestInstaller());
		}

		IEnumerator DoDownloadLatestInstaller()
		{
			string url = GetLatestInstallerAvailableUrl();
			if (string.IsNullOrEmpty(url))
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "DownloadLatestInstaller_ErrorDownloadingFile", "No installer available for this platform");
				yield break;
			}

			installerDownload = new WWW(url);
			yield return installerDownload;

			if (!string.IsNullOrEmpty(installerDownload.error))
			{
				Debug.LogWarning("Error downloading the latest installer: " + installerDownload.error);
				NotificationCenter.DefaultCenter().PostNotification(this, "DownloadLatestInstaller_ErrorDownloadingFile", installerDownload.error);
				yield break;
			}

			// The file takes the last segment of the URL as its name, and WriteAllBytes replaces
			// an earlier download with the same name.
			string path = PathManager.use.userApplicationData + "/" + Path.GetFileName(url);
			try
			{
				File.WriteAllBytes(path, installerDownload.bytes);
			}
			catch (System.Exception e)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "DownloadLatestInstaller_ErrorDownloadingFile", e.Message);
				yield break;
			}

			// Set only once the bytes are on disk, since RunLatestInstaller checks this path.
			latestInstallerPath = path;
			Debug.Log("Latest installer downloaded to " + path);
			NotificationCenter.DefaultCenter().PostNotification(this, "DownloadLatestInstaller_DownloadComplete", path);
		}

		public float GetLatestInstallerDownloadPercent()
		{
			if (installerDownload == null)
				return 0f;
			return installerDownload.progress * 100f;
		}

		public void RunLatestInstaller()
		{
			// Before any finished download the path is empty, File.Exists returns false, and
			// nothing is started.
			if (!File.Exists(latestInstallerPath))
			{
				Debug.LogError("No downloaded installer to run");
				return;
			}
			// UseShellExecute lets the operating system open the file with whatever handles its
			// type.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(latestInstallerPath) { UseShellExecute = true });
		}
	}
}
