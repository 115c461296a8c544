/*
 * Debug panel that walks through the update flow in order: read the current version, check for
 * updates, download the latest installer, then run it. Start subscribes this component to five
 * notifications, and each handler has the same name as the notification it is registered for. The
 * handlers only set status text and two flags, and OnGUI reads these on every pass to choose which
 * buttons to draw, so each step appears only after the step before it reports success.
 */
using UnityEngine;
using System.Xml.Serialization;

using PelteTo;

public class TestVersion : MonoBehaviour 
{
	/// <summary>
	/// Only CheckForUpdates_NewVersionFound sets this flag and nothing resets it, so the download
	/// section stays on screen once it has appeared.
	/// </summary>
	private bool updateFound = false;
	private bool updateDownloaded = false;
	
	private string currentVersionText = string.Empty;
	private string currentVersionText2 = string.Empty;
	private string checkForUpdatesText = string.Empty;
	private string downloadUpdateText = string.Empty;
	
	void Start () 
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "CheckForUpdates_NewVersionFound");
		NotificationCenter.DefaultCenter().AddObserver(this, "CheckForUpdates_ErrorDownloadingXML");
		NotificationCenter.DefaultCenter().AddObserver(this, "CheckForUpdates_CurrentlyUpToDate");
		
		NotificationCenter.DefaultCenter().AddObserver(this, "DownloadLatestInstaller_ErrorDownloadingFile");
		NotificationCenter.DefaultCenter().AddObserver(this, "DownloadLatestInstaller_DownloadComplete");
	}
	
	void Update () 
	{
	}
	
	void OnGUI()
	{
		if (GUILayout.Button("Get current version"))
		{
			currentVersionText = Version.use.version.GetVersionString();
			currentVersionText2 = Version.use.version.GetVersionUrl();
		}

		GUILayout.Label(currentVersionText);	
		GUILayout.Label(currentVersionText2);	
		
		
		
		
		
		GUILayout.Space (20);
		
		// This text stays empty until the first button is pressed, so the update check stays
		// hidden until the current version has been read.
		if (currentVersionText.Length > 0)
		{
			if (GUILayout.Button("Check for updates"))
			{
				Version.use.CheckForUpdates();
			}
			
			GUILayout.Label(checkForUpdatesText);	
			
			GUILayout.Space (20);
		}


		if (updateFound)
		{
			if (GUILayout.Button("Download new installer"))
			{
				Version.use.DownloadLatestInstaller();
			}
			
			// This value is read again on every GUI pass, so the label follows download progress
			// without needing a notification.
			GUILayout.Label(Version.use.GetLatestInstallerDownloadPercent().ToString());	
			
			GUILayout.Label(downloadUpdateText);	
			
			GUILayout.Space (20);
		}

		if ( updateDownloaded )
		{
			if (GUILayout.Button("Run new installer"))
			{
				Version.use.RunLatestInstaller();
			}
		}


	}
	
	void CheckForUpdates_NewVersionFound(Notification n)
	{
		VersionDataLatestInstallers data = (VersionDataLatestInstallers) n.data;
		checkForUpdatesText = "New version found: " + data.GetVersionString();
		
		updateFound = true;
	}
	
	void CheckForUpdates_ErrorDownloadingXML(Notification n)
	{
		checkForUpdatesText = "Error: " + (string) n.data;
	}
	
	void CheckForUpdates_CurrentlyUpToDate(Notification n)
	{
		checkForUpdatesText = "Currently up to date";
	}
	
	void DownloadLatestInstaller_ErrorDownloadingFile(Notification n)
	{
		downloadUpdateText = "Error: " + (string) n.data;
	}
	
	void DownloadLatestInstaller_DownloadComplete(Notification n)
	{
		downloadUpdateText = "Download complete: " + (string) n.data;
		updateDownloaded = true;
	}
}
