/*
 * Each Post method sends one notification with this component as sender and an optional payload.
 * Start subscribes to the three popup-button notifications, and the private methods bear those
 * names so that the notifications reach them. Button presses arriving before Start runs are not
 * handled.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The NotificationCenter side of UniFileBrowserModelLogic (it sits beside it): posts what the file browser does for the
/// open-session panels, and turns their popup buttons back into UniFileBrowserModelLogic.CloseMessageWindow.
/// </summary>
public class CA_UFB_EventHandler : MonoBehaviour
{
    public static IEnumerable<string> pathList
    {
        // Reads through UniFileBrowserModelLogic.use on every access; nothing is cached.
        get { return UniFileBrowserModelLogic.use.getFilePath(); }
    }

    //=================

    private void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserError_OK");
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserMessage_OK");
        NotificationCenter.DefaultCenter().AddObserver(this, "FileBrowserMessage_Cancel");
    }

    //=================

    public void PostPathListHasChanged()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "PathListHasChanged");
    }

    public void PostFileBrowserError(string message)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "FileBrowserError", message);
    }

    public void PostFileBrowserConfirmWindow(MessageWindowOptions options)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "FileBrowserConfirmWindow", options);
    }

    public void ShowSpinner(string feedback)
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "ShowFileBrowserSpinner", feedback);
    }

    public void HideSpinner()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "HideFileBrowserSpinner");
    }

    //=================

    private void FileBrowserError_OK()
    {
        // The error popup's OK closes the window just as the message OK does, with true.
        UniFileBrowserModelLogic.use.CloseMessageWindow(true);
    }

    private void FileBrowserMessage_OK()
    {
        UniFileBrowserModelLogic.use.CloseMessageWindow(true);
    }

    private void FileBrowserMessage_Cancel()
    {
        // Only Cancel closes with false.
        UniFileBrowserModelLogic.use.CloseMessageWindow(false);
    }
}
