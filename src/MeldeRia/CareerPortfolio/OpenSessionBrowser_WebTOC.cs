/*
 * Lists cloud sessions for an authenticated user and handles deleting them. The table shows only
 * the first folder of the session directory's content, and a single click asks the panel manager
 * to fetch that session. A delete first posts RefreshLogin and waits for LoginIsSeccessful. Only
 * then are the delete events subscribed and the file deleted by its S3 name, and either outcome
 * unsubscribes them again.
 */
using UnityEngine;

public class OpenSessionBrowser_WebTOC : MonoBehaviour {

    public WebDirectoryContentDisplay myDirectoryDisplay;

    //  set coming in a delete --> log in situation;
    private bool deleteAfterLogin = false;
    private CAFile deleteFile = null;

    //==================

    void Start () {
        if (PelteTo.User.use.userIsAuthenticated) {
            UpdateWebDirectory();
        }
    }

    //==================

    private void UpdateWebDirectory()
    {
        EvroNo saveFile = WebSessionDirectory.Instance.AWSSession.Content;

        // With no folders, the table is left as it was.
        if (saveFile.Folders.Count >= 1)
        {
            PelteTo.SessionManager.use.currentFolder = saveFile.Folders[0];
            myDirectoryDisplay.UpdateDirectoryTable( PelteTo.SessionManager.use.currentFolder, true, true );
        }
    }

    //==================

    private void SingleClickOnDirectoyItem(CAFile caFile)
    {
        OpenSession_PanelManager.use.GetS3Session(caFile);
    }

    //==================

    private void DeleteDirectoyItem(CAFile file)
    {
        deleteFile = file;
        deleteAfterLogin = true;
        // The observer stays registered after this, so a later LoginIsSeccessful, such as one
        // following the RefreshLogin posted after a successful delete, takes the else branch below
        // and redraws the directory.
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
        NotificationCenter.DefaultCenter().PostNotification(this, "RefreshLogin");
    }

    //==================

    private void LoginIsSeccessful() {
        Debug.Log("Login is successful");
        if (deleteAfterLogin)
        {
            deleteAfterLogin = false;
            WebSessionDirectory.Instance.OnDeleteSessionCompleted += new WebSessionDirectory.DeleteSessionCompletedEvent(OnWebDeleteSuccess);
            WebSessionDirectory.Instance.OnDeleteSessionFailed += new WebSessionDirectory.DeleteSessionFailedEvent(OnWebDeleteFail);
            WebSessionDirectory.Instance.DeleteFile(deleteFile.S3Name);
        }
        else
        {
            UpdateWebDirectory();
        }
    }

    //==================

    private void OnWebDeleteSuccess(string filename)
    {
        // after delete is successful, re-aquire login to get new AWS token...
        NotificationCenter.DefaultCenter().PostNotification(this, "RefreshLogin");

        // Removing both handlers after either outcome keeps a later delete from firing them twice.
        WebSessionDirectory.Instance.OnDeleteSessionCompleted -= new WebSessionDirectory.DeleteSessionCompletedEvent(OnWebDeleteSuccess);
        WebSessionDirectory.Instance.OnDeleteSessionFailed -= new WebSessionDirectory.DeleteSessionFailedEvent(OnWebDeleteFail);
    }

    private void OnWebDeleteFail(string filename, string message)
    {
        // A failed delete redraws the directory straight away, without a login refresh.
        UpdateWebDirectory();
        WebSessionDirectory.Instance.OnDeleteSessionCompleted -= new WebSessionDirectory.DeleteSessionCompletedEvent(OnWebDeleteSuccess);
        WebSessionDirectory.Instance.OnDeleteSessionFailed -= new WebSessionDirectory.DeleteSessionFailedEvent(OnWebDeleteFail);
    }
}
