/*
 * Opens a session from a local file when ClickOpenSession is posted. If the app is authorized for
 * standalone use or the user is authenticated, it masks the scene and opens a file browser limited
 * to "cas" files. The browser starts in the last saved directory when one is stored. The chosen
 * file's text goes to the session manager, and closing the window unmasks the scene.
 */
using UnityEngine;

public class OpenFile_Local : MonoBehaviour {
	
	void Start (){
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickOpenSession");
	}

	void ClickOpenSession (Notification n){
		
		if(ObvoRa.AuthorizeApplication.use.isAuthorizedForStandalone || PelteTo.User.use.userIsAuthenticated){
			UniFileBrowser.use.SendWindowCloseMessage(FileWindowClosed);
			NotificationCenter.DefaultCenter().PostNotification(this, "MaskScene");
				
				UniFileBrowser.use.filterFiles = true;
				UniFileBrowser.use.filterFileExtensions = new string[]{"cas"};
				
				if(PlayerPrefs.HasKey("lastSavedDirectory")==true){
					string myPath = PlayerPrefs.GetString("lastSavedDirectory");
					UniFileBrowser.use.SetPath(myPath);
				}
				
				UniFileBrowser.use.OpenFileWindow(OpenFile);
				
		}
	}
	
	void OpenFile (string pathToFile){

		string fileAsString = System.IO.File.ReadAllText(pathToFile);
		// An empty file only logs a warning and leaves the current session as it was.
		if(string.IsNullOrEmpty(fileAsString)==true){
			Debug.LogWarning("File is empty");
			return;
		}

		// Marked as a load of an existing session before the session string is applied.
		AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;

		PelteTo.SessionManager.use.ApplySessionString (fileAsString, true, false, pathToFile);
	}
	
	void FileWindowClosed(){
		NotificationCenter.DefaultCenter().PostNotification(this, "UnmaskScene");
	}
}
