/*
 * Toggles an eye-setup help panel for a stereoscopic display in response to two NotificationCenter
 * messages. Start captures the left and right stereo cameras' culling masks and the parent NGUI
 * camera's event mask. ShowHelp swaps in help-time values, and HideHelp restores the captured
 * ones. Start returns early when stereo is off, leaving these references unset.
 */
using UnityEngine;

public class HandleEyes : MonoBehaviour
{
    public LayerMask leftEyeHelpLayers;
    public LayerMask rightEyeHelpLayers;
    public LayerMask nguiEventMaskDuringHelp;
    /// <summary>
    /// Set only by ShowHelp and HideHelp, and read by both click handlers to decide between showing
    /// and hiding.
    /// </summary>
    bool helpIsShown;
    UIPanel myPanel;

    /// <summary>
    /// Captured once in Start and written back by HideHelp.
    /// </summary>
    int leftCullMask_Orig;
    int rightCullMask_Orig;
    int nguiInputMask_Orig;

    Camera leftCam;
    Camera rightCam;
    UICamera nguiInputCam;

	void Start () 
    {
        if (!PelteTo.VRController.use.enableStereoscopic ||
            PelteTo.VRController.use.zCore == null)
        {
            Debug.Log("VR Not Enabled");
            return;
        }
        myPanel = GetComponent<UIPanel>();
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickFlipEyes");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickDoneWithEyeSetup");

        leftCam = PelteTo.VRController.use.zCore.GetStereoCamera(zSpace.Core.ZCore.Eye.Left).GetCamera();
        rightCam = PelteTo.VRController.use.zCore.GetStereoCamera(zSpace.Core.ZCore.Eye.Right).GetCamera();

        leftCullMask_Orig = leftCam.cullingMask;
        rightCullMask_Orig = rightCam.cullingMask;

        nguiInputCam = NGUITools.FindInParents<UICamera>(gameObject);
        nguiInputMask_Orig = (int)nguiInputCam.eventReceiverMask;
	}

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickFlipEyes");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickDoneWithEyeSetup");
    }

    void ClickDoneWithEyeSetup()
    {
        if (helpIsShown)
            HideHelp();
    }

    void ClickFlipEyes()
    {
        // In NGUI, touch ID -1 is a left mouse click and -2 a right click. Left posts VR_FlipEyes,
        // and right toggles the help.
        if (UICamera.currentTouchID == -1)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "VR_FlipEyes");
            if (helpIsShown)
                SetCameraToHelpCull();
        }
        else if (UICamera.currentTouchID == -2)
        {
            if (helpIsShown)
                HideHelp();
            else
                ShowHelp();
        }
    }

    void ShowHelp()
    {
        helpIsShown = true;
        SetCameraToHelpCull();
        // Narrows which layers receive NGUI events while help is visible.
        nguiInputCam.eventReceiverMask = nguiEventMaskDuringHelp;
        myPanel.alpha = 1f;
    }

    void HideHelp()
    {
        helpIsShown = false;
        leftCam.cullingMask = leftCullMask_Orig;
        rightCam.cullingMask = rightCullMask_Orig;
        nguiInputCam.eventReceiverMask = nguiInputMask_Orig;
        // Alpha 0 hides the panel while the component stays enabled to receive notifications.
        myPanel.alpha = 0f;

    }

    void SetCameraToHelpCull()
    {

    }

}
