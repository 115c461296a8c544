/*
 * Drives the local-disk session browser. When enabled, it picks a start folder, filters the
 * browser to one session extension and opens it with OpenFile as the callback. A folder change is
 * recorded as the last good path only if no browser error follows within half a second, and
 * OnErrorOK reopens the browser at that path. A chosen file either waits behind the
 * unsaved-changes prompt or is read and applied as the current session.
 */
using UnityEngine;
using System.Collections;

public class OpenSessionBrowser_LocalTOC : MonoBehaviour {

    private bool errorThrown = false;
    private string extention = ".cas";
    private char pathChar = '/';
    private string lastGoodPath = string.Empty;

    //========================

    private void OnEnable() {
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            pathChar = '\\';
        }
        // Start folder precedence, lowest to highest: the data path or the user documents folder,
        // the last saved directory, the last opened directory, then the fixed folders chosen when
        // the config flag below is set. Whatever wins is replaced by the default if it does not
        // exist on disk.
        string defaultPath = Application.dataPath;
        if (PelteTo.PathManager.use != null)
        {
            defaultPath = PelteTo.PathManager.use.userDocuments;
        }
        string path =
            PlayerPrefs.GetString("lastSavedDirectory", defaultPath);

        if (PlayerPrefs.HasKey("lastOpenedDirectory"))
        {
            path =
                 PlayerPrefs.GetString("lastOpenedDirectory", defaultPath);
        }

        // With this flag set, a fixed public documents folder is used. It is swapped for a
        // product-specific Sessions folder under Program Files when that folder exists for the
        // QuareRa or ObvoRa product.
        if (AdditionalPlayerConfig.use.currentConfig.zSpaceDefault)
        {
            path = "C:\\Users\\Public\\Documents";
            if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.QuareRa)
            {
                if (System.IO.Directory.Exists("C:\\Program Files (x86)\\zSpace\\VELLANEX Science\\Sessions"))
                {
                    path = "C:\\Program Files (x86)\\zSpace\\VELLANEX Science\\Sessions";
                }
            }
            else if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.ObvoRa)
            {
                if (System.IO.Directory.Exists("C:\\Program Files (x86)\\zSpace\\VELLANEX Anatomy\\Sessions"))
                {
                    path = "C:\\Program Files (x86)\\zSpace\\VELLANEX Anatomy\\Sessions";
                }
            }
        }
        //	folder not found, start with defaultPath
        if (!System.IO.Directory.Exists(path))
        {
            path = defaultPath;
        }

        // Seeding lastGoodPath here gives OnErrorOK a folder to return to even before any path
        // change has been confirmed.
        lastGoodPath = path;
		UniFileBrowserModelLogic.use.SetPath( path );
        UniFileBrowserModelLogic.use.filterFiles = true;
        // ObvoRa sessions use the .cas extension and every other product uses .csSession; only
        // files with that extension are listed.
        if (PelteTo.ProductManager.use.product != PelteTo.ProductManager.Product.ObvoRa)
        {
            extention = ".csSession";
        }
        else {
            extention = ".cas";
        }
        UniFileBrowserModelLogic.use.filterFileExtensions = new string[1] { extention };
        UniFileBrowserModelLogic.use.OpenFileWindow(OpenFile);

        NotificationCenter.DefaultCenter().AddObserver(this, "PathListHasChanged");
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserError");
    }

    //========================

    private void OnDisable() {
        UniFileBrowserModelLogic.use.CloseFileWindow();
    }

    //========================

    private void PathListHasChanged() {
        StartCoroutine(StoreGoodPath(UniFileBrowserModelLogic.use.filePath));
    }

    //========================

    //	while this may seem silly, there is a possibility that the newfolder changes the path,
    //	and the error occurs afterwards.  We'll give it a half second before storing off the path as good

    private IEnumerator StoreGoodPath(string path) {
        Debug.Log(path);
        // Counts down 0.5 s of RealTime deltaTime, one frame at a time, so at 60 frames per second
        // about 30 frames pass. An error flagged in that window cancels the store and clears the
        // flag for the next attempt.
        float timer = 0.5f;
        string myPath = path;
        while ( timer > 0f ) {
            yield return null;
            timer -= RealTime.deltaTime;
            if (errorThrown) {
                errorThrown = false;
                yield break;
            }
        }
        lastGoodPath = path;
    }

    //========================

    private void FileBrowserError(Notification n) {
        string feedbackValue = (string)n.data;
        // Only the flag matters here: StoreGoodPath polls it to drop a path that led to an error.
        errorThrown = true;
    }

    //========================
    public void OnErrorOK()
    {
		// Closes the message and the browser, then reopens the browser at the last folder that
		// stayed error-free.
		UniFileBrowserModelLogic.use.CloseMessageWindow(true);
		UniFileBrowserModelLogic.use.CloseFileWindow();

        UniFileBrowserModelLogic.use.SetPath(lastGoodPath);
		UniFileBrowserModelLogic.use.OpenFileWindow(OpenFile);
    }

    //========================

    public void OnConfirmOK()
    {
        UniFileBrowserModelLogic.use.CloseMessageWindow(true);
        UniFileBrowserModelLogic.use.triggerSelectFile();
    }
    
    //========================

    public void OnConfirmCancel() {
        UniFileBrowserModelLogic.use.CloseMessageWindow(false);
	}

    //========================

    private void OpenFile(string pathToFile)
    {
        string directory = System.IO.Path.GetDirectoryName(pathToFile);
        // The folder is remembered before the unsaved check, so the next browser opens there even
        // when loading is handed to the unsaved prompt.
        PlayerPrefs.SetString("lastOpenedDirectory", directory);

        // When ShowUnsavedMenu returns true, the path goes to UnsavedController, which takes over
        // opening it; otherwise the file is loaded right away.
        if (UnsavedController.use.ShowUnsavedMenu())
        {
            UnsavedController.use.StartOpenSessionOnSave(pathToFile);
        }
        else
        {
            CompleteOpenFile(pathToFile);
        }
    }

    private void CompleteOpenFile(string pathToFile)
    {
        string anatomyContent = System.IO.File.ReadAllText(pathToFile);
        // An empty file only logs a warning and returns, leaving the browser open and nothing
        // applied.
        if (string.IsNullOrEmpty(anatomyContent))
        {
            Debug.LogWarning("File is empty");
            return;
        }
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
        // After applying, the session is marked savable under both Save and Save As, and its full
        // path and file name are recorded.
        PelteTo.SessionManager.use.ApplySessionString(anatomyContent, true, false, pathToFile);
        PelteTo.SessionManager.use.sessionCanBeSaved = true;
        PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
        PelteTo.SessionManager.use.lastPath = pathToFile;
        PelteTo.SessionManager.use.currentFileName = System.IO.Path.GetFileName(pathToFile);
        FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
        // Viewer or editor mode is chosen from the authoring flag, read after the session has been
        // applied.
        ViewerEditorController.use.mode = ObvoRa.ObvoRaSimState.use.isAuthoring ? ViewerEditorController.Mode.Editor : ViewerEditorController.Mode.Viewer;
        UniFileBrowserModelLogic.use.CloseFileWindow();

    }
}
