/*
 * Loads a preset anatomy group when this object is clicked. At Start it loads the Resources asset
 * named by ResourceFileToUse and deserializes its text into a list of frame numbers. On click,
 * when UnsavedController.use.ShowUnsavedMenu() returns true, the preset session text is handed to
 * UnsavedController. Otherwise the current session is cleared and the preset is applied directly.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;

public class AnatomyGroup : MonoBehaviour
{
    public string Title;
    public string Description;
    public string ResourceFileToUse;
    public TextAsset ResourceSessionToUse;

    private List<int> groupFrameNums = new List<int>();
    /// <summary>
    /// Stays false if the resource is missing, and groupFrameNums then stays an empty list.
    /// </summary>
    private bool fileReadIn = false;
    // Use this for initialization
    void Start()
    {
        if (!fileReadIn)
        {
            ReadFromResources();
        }
    }

    private void ReadFromResources()
    {

        TextAsset xmlData = (TextAsset)Resources.Load(ResourceFileToUse);

        if (xmlData == null)
        {
            Debug.LogError(ResourceFileToUse + " wasn't found in the Resources");
            return;
        }
        else
        {
            groupFrameNums = Utilities.Deserialize<List<int>>(xmlData.text);
            fileReadIn = true;
        }
    }

    void OnClick()
    {
        if (UnsavedController.use.ShowUnsavedMenu())
        {
            if (ResourceSessionToUse != null)
                UnsavedController.use.StartnewCAGroupOnSave(ResourceSessionToUse.text);
        }
        else
        {
            CompleteOnClick();
        }
    }

    void CompleteOnClick()
    {
        PelteTo.SessionManager.use.ClearSession();

        //
        //	Allow saves again.
        //
        PelteTo.SessionManager.use.sessionCanBeSaved = true;
        PelteTo.SessionManager.use.sessionCanBeSavedAs = true;

        // A session asset takes precedence: it is applied as a new load, and the frame list read
        // in Start is unused. Without one, the frame numbers are posted as the active frame list
        // and the camera is reset.
        if (ResourceSessionToUse != null)
        {
            AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.New;
            PelteTo.SessionManager.use.ApplySessionString(ResourceSessionToUse.text, false);
            NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SetActiveFrameList", groupFrameNums);
            NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");

            FocusCamera.use.ResetCamera();
        }
    }

}
