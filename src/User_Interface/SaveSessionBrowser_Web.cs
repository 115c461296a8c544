/*
 * Saves the current session to the web session directory from a title and description form.
 * ClickOnSave checks for a directory and a non-empty title, copies the form into SessionManager
 * and builds the web session file. It writes the file at once, or asks through the panel manager's
 * confirm popup when a file with the same S3 name is already in the current folder. An accepted
 * overwrite deletes the old file first, and the save runs from the delete-success callback.
 * Results arrive through WebSessionDirectory events, subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using PelteTo;

public class SaveSessionBrowser_Web : MonoBehaviour {
	
	public WebDirectoryContentDisplay myDirectoryDisplay;

    public UIInput discrptionInput;
	public UIInput titleInput;
    

	//Internal vars
	EvroNo currContent;
    WebSessionFile webSessionFile;
	SaveSession_PanelManager myManager;
    /// <summary>
    /// Set just before deleting an existing file so the next delete success triggers the save;
    /// cleared there so later deletes do not save.
    /// </summary>
    bool saveAfterDelete = false;

    public GameObject mainPanel;

    void Start () {
		myManager = NGUITools.FindInParents<SaveSession_PanelManager>(gameObject);

        // The folder list is only filled for signed-in users.
        if (User.use.userIsAuthenticated)
        {
            UpdateWebDirectory();
        }

		if (WebSessionDirectory.Instance != null) {
			WebSessionDirectory.Instance.OnUpdateSessionCompleted += OnWebSaveSuccess;
			WebSessionDirectory.Instance.OnUpdateSessionFailed += OnWebSaveFailed;
			WebSessionDirectory.Instance.OnDeleteSessionCompleted += OnWebDeleteSuccess;
			WebSessionDirectory.Instance.OnDeleteSessionFailed += OnWebDeleteFail;
		}
    }

	void UpdateWebDirectory(){
		if (WebSessionDirectory.Instance == null)
			return;
        currContent = WebSessionDirectory.Instance.AWSSession.Content; 
		// Only the first folder is shown and made current; with no folders, the current folder is
		// left as it was.
		if (currContent.Folders.Count >= 1) {

			SessionManager.use.currentFolder = currContent.Folders[0];

			myDirectoryDisplay.UpdateDirectoryTable (SessionManager.use.currentFolder, false, true);
		}
	}

	void OnDestroy(){
		if (WebSessionDirectory.Instance != null) {
			WebSessionDirectory.Instance.OnUpdateSessionCompleted -= OnWebSaveSuccess;
			WebSessionDirectory.Instance.OnUpdateSessionFailed -= OnWebSaveFailed;
			WebSessionDirectory.Instance.OnDeleteSessionCompleted -= OnWebDeleteSuccess;
			WebSessionDirectory.Instance.OnDeleteSessionFailed -= OnWebDeleteFail;
		}
	}

	public void SingleClickOnDirectoyItem(CAFile caFile){
		titleInput.value = caFile.Title;
		discrptionInput.value = caFile.Description;
	}

	/// <summary>
	/// A double click fills the form and saves at once, which can still stop at the overwrite
	/// prompt.
	/// </summary>
	public void DoubleClickOnDirectoyItem(CAFile caFile){
		titleInput.value = caFile.Title;
		discrptionInput.value = caFile.Description;
		ClickOnSave ();
	}




	public void ClickOnSave(){

        if (WebSessionDirectory.Instance == null)
        {
            myManager.ShowError("No web session directory");
            return;
        } 

		if (string.IsNullOrEmpty (titleInput.value)) {
			myManager.ShowError ("Session title cannot be empty");
			return;
		}
			

		SessionManager.use.currentSessionTitle = titleInput.value;
		SessionManager.use.currentSessionDiscription = discrptionInput.value;
        SessionManager.use.currentSessionCreator = User.use.currentUser.Email;

		if (!SessionManager.use.GetWebSessionFile(out webSessionFile))
        {
            myManager.ShowError("Something went wrong");
            return;
        }

		//check if its an overwrite
		if (SessionManager.use.currentFolder.Files != null){
			// Files are matched by S3 name, not title. On the first match the confirm handlers are
			// attached and the save waits for the user's answer.
			foreach (CAFile file in SessionManager.use.currentFolder.Files) {
				if (file.S3Name == webSessionFile.CAFile.S3Name) {
					myManager.OnConfirmOK += HandleOnConfirmOK;
					myManager.OnConfirmCancel += HandleOnConfirmCancel;
					myManager.ShowPopup ("Overwrite File?", "Yes", "No");
					return;
				}
			}
		}

		DoSave ();
    }

	void HandleOnConfirmCancel ()
	{
		// Both handlers are detached on either answer, so each popup's answer reaches them only
		// once.
		myManager.OnConfirmOK -= HandleOnConfirmOK;
		myManager.OnConfirmCancel -= HandleOnConfirmCancel;
	}

	void HandleOnConfirmOK ()//allow overwrite
	{
		myManager.OnConfirmOK -= HandleOnConfirmOK;
		myManager.OnConfirmCancel -= HandleOnConfirmCancel;


		//save file after delete
		DoDeleteThenSave ();
	}

	void DoDeleteThenSave(){

		// The folder is searched again for the matching file; if it is no longer there, an error
		// is shown instead of saving.
		foreach (CAFile file in SessionManager.use.currentFolder.Files) {
			if (file.S3Name == webSessionFile.CAFile.S3Name) {
				saveAfterDelete = true;
				myManager.ShowSpinner ("Overwriting session...");
				WebSessionDirectory.Instance.DeleteFile(file.S3Name);
				return;
			}
		}
		//file  isn't on the drive at all
		myManager.ShowError ("Could not overwrite session");

	}

	void DoSave(){
		// The file is added to the directory before the write starts. The spinner stays until a
		// success or failure event replaces it.
		WebSessionDirectory.Instance.AddFile(webSessionFile);
		myManager.ShowSpinner ("Saving Session...");
		WebSessionDirectory.Instance.WriteFile (webSessionFile);
	}
		

	void OnWebSaveSuccess (string filename){

		// The file name comes from the stored webSessionFile, not from the filename argument, and
		// the session is marked as saved to the web before RefreshLogin is posted.
		SessionManager.use.currentFileName = webSessionFile.Filename;
        SessionManager.use.hasBeenSaved = true;
        SessionManager.use.isWebSaved = true;


        NotificationCenter.DefaultCenter ().PostNotification (this, "RefreshLogin");


        myManager.CloseWindow ();
	}

	void OnWebSaveFailed (string filename, string message){
		myManager.ShowError (message);
    }

	void OnWebDeleteSuccess (string filename){
		if (saveAfterDelete) {
			saveAfterDelete = false;
			DoSave ();
		}
	}

	void OnWebDeleteFail (string filename, string message){
		myManager.ShowError (message);
	}
}
