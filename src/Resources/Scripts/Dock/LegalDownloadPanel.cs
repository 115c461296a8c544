/*
 * Downloads the license PDF through the shared download manager when the panel starts, writes it
 * to the user application data folder and reports the result in myLabel. It then asks the
 * operating system shell to open the saved file. The back button returns to the settings panel for
 * an authenticated user and to the login panel otherwise.
 */
using UnityEngine;
using System.Collections;
using FocusPanelLogic;
using PelteTo;

public class LegalDownloadPanel : MonoBehaviour {

    public UILabel myLabel;
    public GameObject backButton;

    public GameObject defaultLoginPanel;
    public GameObject settingsPanel;

    void Start()
    {
        StartCoroutine(DoDownload());

        UIEventListener.Get(backButton).onClick += ClickOnBack;
    }

    void ClickOnBack(GameObject go)
    {
        if (User.use.userIsAuthenticated)
        {
            // Both targets slide in from the right.
            FocusMenuManager.use.NewFocusMenu(settingsPanel, FocusMenuTransition.FadeDirection.right);
        }
        else
        {
            FocusMenuManager.use.NewFocusMenu(defaultLoginPanel, FocusMenuTransition.FadeDirection.right);
        }
    }

    IEnumerator DoDownload()
    {
        string eulaUrl = "http://media.example/EULA.pdf";
        float downloadPercent = 0;
        string localPath = string.Empty;

        PelteTo.DownloadManager.use.StartDownload(eulaUrl);
        WWW eulaDownload = PelteTo.DownloadManager.use.GetWWW(eulaUrl);
        // GetWWW returns null until the download manager has a request for this URL, so the
        // coroutine checks again once per frame.
        while (eulaDownload == null)
        {
            yield return null;
            eulaDownload = PelteTo.DownloadManager.use.GetWWW(eulaUrl);
        }

        // Stays here while the request is still running and has no error; the label text is set
        // again each frame.
        while (!eulaDownload.isDone && eulaDownload.error == null)
        {
            downloadPercent = eulaDownload.progress;
            myLabel.text = "Downloading End User License Agreement...";
            yield return null;
        }

        if (eulaDownload.isDone && eulaDownload.error == null)
        {
            downloadPercent = 1;
            // The file name comes from the last segment of the URL, so the PDF is saved under its
            // remote name inside the data folder.
            localPath = PathManager.use.userApplicationData + '/' + System.IO.Path.GetFileName(eulaUrl);
            Debug.Log("Local download path: " + localPath);
            try
            {
                // FileMode.Create replaces an earlier copy; FileShare.Read lets other programs
                // read the file while it is written.
                using (System.IO.FileStream stream = new System.IO.FileStream(localPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
                {
                    stream.Write(eulaDownload.bytes, 0, eulaDownload.bytes.Length);
                }
            }
            catch
            {
                Debug.LogError("Could not write pdf bytes locally");
                myLabel.text = "Could not save the file locally";
                // Stops the coroutine so no viewer is launched for a file that was not written.
                yield break;
            }
            myLabel.text = "End User License Agreement downloaded to:\n\n" + localPath;
        }
        else if (eulaDownload.error != null)
        {
            Debug.LogError("Error downloading eula pdf: " + eulaDownload.error);
            myLabel.text = "Error:\n" + eulaDownload.error;
            // A download error also ends the coroutine before the open step.
            yield break;
        }
        else
        {
            Debug.LogError("This case should never happen");
            yield break;
        }

        bool processStarted = false;
        try
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = localPath;
            // Shell execution lets the system open the PDF with whichever program is registered
            // for the file type; a failure to launch is only logged.
            p.StartInfo.UseShellExecute = true;
            processStarted = p.Start();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
