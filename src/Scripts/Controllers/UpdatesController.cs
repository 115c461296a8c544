/*
 * Runs a content update flow in stages: an internet check, a lookup of missing or outdated local
 * files, an optional download, and then a finished or error report. Each public entry point starts
 * a coroutine. CheckForInternet waits for a notification that sets shared flags, then chains into
 * DoCheckForUpdates. That coroutine fills the missingData and missingModels maps that
 * DownloadUpdates later consumes, so a check must run before a download. Progress reaches the UI
 * only through notifications that carry currentFeedback, which GetCurrentFeedback also returns,
 * and button notifications tell the UI which action to offer next.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using PelteTo;
using I2.Loc;

public class UpdatesController : SpawnedSingleton
{
	/// <summary>
	/// Stage of the flow held in currentState; Start is the default value 0 before any check runs.
	/// </summary>
	public enum UpdateState
	{
		Start = 0,
		InternetCheck = 1,
		Error = 2,
		Checking = 3,
		UpdateInfo = 4,
		Downloading = 5,
		Finished = 6
	}
    private static UpdatesController _use;
    /// <summary>
    /// Lazily adds the controller to rootGO on first access; returns null while rootGO does not
    /// exist, so callers must handle a null result.
    /// </summary>
    public static UpdatesController use
    {
        get
        {
            if (!_use)
            {
                if (rootGO == null)
                    return null;

                _use = rootGO.AddComponent<UpdatesController>();
            }
            return _use;
        }
    }

    /// <summary>
    /// Each map goes from download URL (key) to local file path (value); filled by
    /// DoCheckForUpdates, iterated by DoDownloadUpdates, and null until the first check completes.
    /// </summary>
    private Dictionary<string, string> missingData = null;
    private Dictionary<string, string> missingModels = null;

    public UpdateState currentState;
    /// <summary>
    /// Failures counted during the current download; reset by DownloadUpdates and read by
    /// ShowFinished to pick its message.
    /// </summary>
    private int errorCount;
    /// <summary>
    /// Set by CancelUpdates and polled every frame inside the per-file transfer loops.
    /// </summary>
    private bool cancelDownload = false;
    /// <summary>
    /// Handshake between CheckForInternet, which clears both flags and waits, and
    /// CheckForInternetConnection_Response, which fills them in.
    /// </summary>
    private bool receivedInternetResponse = false;
    private bool haveInternetConnection = false;
    private string currentFeedback = string.Empty;

    void Start()
    {
        // CheckForInternetConnection_Response below handles the first of these notifications.
        NotificationCenter.DefaultCenter().AddObserver(this, ("CheckForInternetConnection_Response"));
        NotificationCenter.DefaultCenter().AddObserver(this, ("CheckForUpdates_NewVersionFound"));
    }

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, ("CheckForInternetConnection_Response"));
    }

    /// <summary>
    /// Entry point of the flow; it continues into DoCheckForUpdates only if the connection check
    /// answers true.
    /// </summary>
    public void CheckForUpdates()
    {
        currentState = UpdateState.InternetCheck;
        StartCoroutine(CheckForInternet());
    }

    private IEnumerator DoCheckForUpdates()
    {	
        // Hides the update buttons during the check; ShowUpdateInfo or ShowFinished later posts
        // the next button to show.
        NotificationCenter.DefaultCenter().PostNotification(this, "HideUpdatesBtns");

        currentFeedback = ScriptLocalization_CS.Get("Checking") + "...";
        UpdateFeedback();

        //This is not ideal, but gives the page a chance to force redraw showing we are checking for updates - this gives the user some kind of feedback
        yield return null;

        // Both calls return URL-to-path maps; any entry in either leads to the download offer,
        // otherwise the flow ends at ShowFinished.
        missingData = PelteTo.CollectionManager.use.GetMissingLocalDataFiles();
        missingModels = PelteTo.CollectionManager.use.GetMissingLocalModelFiles();

        if (missingData.Count + missingModels.Count > 0)
        {
            ShowUpdateInfo();
        }
        else
        {
            ShowFinished();
        }
    }

    /// <summary>
    /// Returns the latest feedback text without waiting for the next SetUpdateFeedback
    /// notification.
    /// </summary>
    public string GetCurrentFeedback()
    {
        return currentFeedback;
    }

    private void ShowUpdateInfo()
    {
        currentState = UpdateState.UpdateInfo;
        
        // Example: 3 data files and 5 models give "8 files are missing or out of date", with the
        // phrase localized.
        currentFeedback = ((missingData.Count + missingModels.Count)).ToString() + " " + ScriptLocalization_CS.Get("files are missing or out of date");
        UpdateFeedback();

        NotificationCenter.DefaultCenter().PostNotification(this, "ShowDownloadUpdatesBtn");
    }

    /// <summary>
    /// Every feedback change goes through here, so SetUpdateFeedback listeners receive the text as
    /// the notification data.
    /// </summary>
    private void UpdateFeedback()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "SetUpdateFeedback", currentFeedback);
    }

    /// <summary>
    /// Clears the error count and cancel flag before the coroutine starts; it uses the maps from
    /// the last check.
    /// </summary>
    public void DownloadUpdates()
    {
        currentState = UpdateState.Downloading;
        errorCount = 0;
        cancelDownload = false;

        NotificationCenter.DefaultCenter().PostNotification(this, "ShowCancelUpdatesBtn");

        StartCoroutine(DoDownloadUpdates());
    }

    /// <summary>
    /// Only raises the flag; the download stops at its next poll inside a file's transfer loop,
    /// keeps the files already written, and does not reach ShowFinished.
    /// </summary>
    public void CancelUpdates()
    {
        cancelDownload = true;
    }

    private IEnumerator CheckForInternet()
    {
        receivedInternetResponse = false;
        haveInternetConnection = false;

        // The answer arrives later through CheckForInternetConnection_Response; until then the
        // loop yields one frame at a time.
        InternetConnection.use.CheckForInternetConnection();
        while (!receivedInternetResponse)
        {
            yield return null;
        }

        if (haveInternetConnection)
        {
            currentState = UpdateState.Checking;
            StartCoroutine(DoCheckForUpdates());
        }
        else
        {
            // On a negative answer the flow ends with this message and the buttons hidden.
            ShowError(ScriptLocalization_CS.Get("No internet connection detected"));
            yield break;
        }
    }

    private IEnumerator DoDownloadUpdates()
    {
        //These figures give us basic percentages for the 2 types of download (data and models)
        //e.g. 0.1 is 10% of total progress bar, 0.9 is 90%. We want the progress bar to show a combination of data and models
        float dataCoeff = 0;
        float modelCoeff = 0;

        //These figures give us basic percentages for progress of downloading a single file (calculated as 1 / total number of files of the same type)
        float individualDataFileCoeff = 0;
        float individualModelFileCoeff = 0;

        //These figures are used to store the current percentage of the progress bar
        float currentPercent = 0;
        float totalPercent = 0;

        // When both kinds are missing, data files share 10% of the bar and models 90%, and each
        // file gets an equal slice of its kind's share. Example: 2 data files and 3 models give
        // 0.1 × 0.5 = 5% per data file and 0.9 × 1/3 = 30% per model.
        if(missingData.Count > 0 && missingModels.Count > 0)
        {
            dataCoeff = 0.1f;
            modelCoeff = 0.9f;
            individualDataFileCoeff = 1.0f / missingData.Count;
            individualModelFileCoeff = 1.0f / missingModels.Count;
        }
        else if(missingData.Count > 0)
        {
            dataCoeff = 1;
            individualDataFileCoeff = 1.0f / missingData.Count;
        }
        else if(missingModels.Count > 0)
        {
            modelCoeff = 1;
            individualModelFileCoeff = 1.0f / missingModels.Count;
        }
        else
        {
            // Reached when both maps are empty, so there is nothing to download.
            Debug.LogWarning("No models or data to download");
            yield break;
        }

        foreach(KeyValuePair<string, string> pair in missingData)
        {
            string url = pair.Key;
            string localPath = pair.Value;

            Debug.Log("downloading: " + url);
            // The request is polled each frame rather than yielded on, so progress and the cancel
            // flag can be checked while it runs.
            WWW dataDownload = new WWW(url);

            while (!dataDownload.isDone && dataDownload.error == null)
            {
                // Scales this file's progress to its slice and adds it to the completed total for
                // display. Example: halfway through the first of 2 data files with models pending
                // gives 0.5 × 0.1 × 0.5 = 2.5%.
                currentPercent = dataDownload.progress  * dataCoeff * individualDataFileCoeff;
                currentFeedback = ScriptLocalization_CS.Get("Download Progress") + ": " + GetPercentString(totalPercent + currentPercent);
                UpdateFeedback();
            
                if (cancelDownload)
                {
                    currentFeedback = string.Empty;
                    UpdateFeedback();
                    yield break;
                }
            
                yield return null;
            }

            // The slice is added even when the file failed, so the bar still reaches 100% after
            // the last file.
            totalPercent = totalPercent + (dataCoeff * individualDataFileCoeff);
            currentFeedback = ScriptLocalization_CS.Get("Download Progress") + ": " + GetPercentString(totalPercent);
            UpdateFeedback();
                
            // Data files are written as text and overwrite any existing file at localPath.
            if (dataDownload.isDone && dataDownload.error == null)
            {
                try
                {
                    using (StreamWriter outfile = new StreamWriter(localPath, false))
                    {
                        outfile.Write(dataDownload.text);
                    }
                }
                catch (IOException e)
                {
                    errorCount++; Debug.LogError("Update Error - File IO Error: " + e.Message);
                }
            }
            else if (dataDownload.error != null)
            {
                // A failed download counts one error, and the file is left unwritten.
                errorCount++;
                Debug.LogError("Update Error - Error downloading current data manifest file: " + dataDownload.error);
            }
        }

        foreach(KeyValuePair<string, string> pair in missingModels)
        {
            string url = pair.Key;
            string localPath = pair.Value;

            Debug.Log ("downloading: " + url);
            WWW modelDownload = new WWW(url);
            
            while (!modelDownload.isDone && modelDownload.error == null)
            {
                currentPercent = modelDownload.progress  * modelCoeff * individualModelFileCoeff;
                currentFeedback = ScriptLocalization_CS.Get("Download Progress") + ": " + GetPercentString(totalPercent + currentPercent);
    
                UpdateFeedback();
            
                if (cancelDownload)
                {
                    currentFeedback = string.Empty;
                    UpdateFeedback();
                    yield break;
                }
            
                yield return null;
            }
            
            totalPercent = totalPercent + (modelCoeff * individualModelFileCoeff);
            currentFeedback = ScriptLocalization_CS.Get("Download Progress") + ": " + GetPercentString(totalPercent);
            UpdateFeedback();

            if (modelDownload.isDone && modelDownload.error == null)
            {
                try
                {
                    // Models are written as raw bytes; FileMode.Create replaces any existing file,
                    // and FileShare.Read lets other readers open it meanwhile.
                    using (FileStream stream = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        byte[] assetBundleBytes = modelDownload.bytes;
                        stream.Write(assetBundleBytes, 0, assetBundleBytes.Length);
                    }
                }
                catch (Exception e)
                {
                    errorCount++;
                    Debug.LogError("Update Error - File IO Error: " + e.Message);
                }
            }
            else if (modelDownload.error != null)
            {
                errorCount++;
                Debug.LogError("Update Error - Error downloading current data manifest file: " + modelDownload.error);
            }
        }
        // Keeps the final percentage on screen for one second before the result message replaces
        // it.
        yield return new WaitForSeconds(1.0f); //display this final progress % for a bit
        ShowFinished();
    }

    #region notifications    
    void CheckForInternetConnection_Response(Notification n)
    {
        // n.data must be a boxed bool, or the cast throws.
        bool value = (bool)n.data;
        if (value)
        {
            haveInternetConnection = true;
        }
        else
        {
            haveInternetConnection = false;
        }
        receivedInternetResponse = true;
    }
    #endregion

    /// <summary>
    /// Picks one of three localized messages by errorCount (exactly 1, more than 1, or 0), then
    /// offers the OK button.
    /// </summary>
    private void ShowFinished()
    {
        currentState = UpdateState.Finished;

        if (errorCount == 1)
        {
            currentFeedback = ScriptLocalization_CS.Get("Finished, but 1 file had an error. See log for details.");
        }
        else if (errorCount > 1)
        {
            currentFeedback = ScriptLocalization_CS.Get("Finished, but") + " " + errorCount.ToString() + " " + ScriptLocalization_CS.Get("files had errors. See log for details.");
        }
        else
        {
            currentFeedback = ScriptLocalization_CS.Get("All model files are up to date!");
        }

        UpdateFeedback();
        NotificationCenter.DefaultCenter().PostNotification(this, "ShowOkayUpdatesBtn");
    }

    private void ShowError(string msg)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "HideUpdatesBtns");

        currentFeedback = msg;
        UpdateFeedback();
    }

    /// <summary>
    /// Formats a 0–1 fraction as a one-decimal percentage, e.g. 0.125 becomes "12.5%"; a full bar
    /// shows "100%" rather than "100.0%".
    /// </summary>
    private string GetPercentString(float num)
    {
        string percent = (num *100).ToString("0.0") + "%";
        if (percent == "100.0%")
            return "100%";
        return percent;
    }
}
