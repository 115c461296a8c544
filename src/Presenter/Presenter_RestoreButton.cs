/*
 * Resets the presenter scene or gives click feedback, depending on how many slides exist. A click
 * punch-rotates the button and keeps it disabled until iTween calls OnComplete. When there are no
 * slides, the click first clears notes, callouts, links and landmarks and restores appearance. It
 * then moves the camera to its stored reset pose, smoothly resets the anatomy root and clicks the
 * pan button.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;

public class Presenter_RestoreButton : MonoBehaviour
{
    public GameObject PanButton;
    private UIButton myButton;
    private float time = 3.0f;
    private Vector3 punch = new Vector3(0, 0, 300);

    // Use this for initialization
    void Start()
    {
        myButton = GetComponent<UIButton>();
    }

    void OnClick()
    {
        float timeToApplyTransition = 0.0f;
        // A full reset happens only at zero or fewer slides, with a fixed 2-second tween.
        // Otherwise the tween uses the focused slide's transition time, or 2 seconds when no slide
        // is focused.
        if (PresenterController.use.slideCount <= 0)
        {
            ResetScene();
            timeToApplyTransition = 2.0f;
        }
        else
        {
            timeToApplyTransition = PresenterController.use.focusedSlide != null ? PresenterController.use.focusedSlide.transitionTime : 2.0f;
        }
        // Only OnComplete re-enables the button, so clicks during the tween are ignored.
        myButton.isEnabled = false;
        iTween.PunchRotation(this.gameObject, iTween.Hash("amount", punch, "time", timeToApplyTransition, "oncomplete", "OnComplete"));
    }

    void OnComplete()
    {
        myButton.isEnabled = true;
    }

    void ResetScene()
    {

        List<GameObject> objs = AppearanceController.use.GetAllVisibleObjects();
        PositionandOrientationController.use.Stick(objs);
        AppearanceController.use.SetAllOpaque();
        AppearanceController.use.SetAllWhite();
        NoteController.use.DeleteAllNotes();
        CalloutController.use.DeleteAllCallouts();
        LinkedObjectController.use.UnlinkAll();
        LandmarksController.use.HideAllVisisbleLandmarks();

        FocusCameraData cameraData = new FocusCameraData();
        cameraData.distance = FocusCamera.use.currentResetDistance;
        cameraData.focusRot = Quaternion.Euler(FocusCamera.use.currentResetEuler);
        cameraData.focusPos = FocusCamera.use.currentResetPosition;
        // Camera listeners receive the reset distance, rotation and position through the
        // "DoCameraTransition" notification.
        NotificationCenter.DefaultCenter().PostNotification(this, "DoCameraTransition", cameraData);

        AnatomyRoot.use.ResetAnatomyRoot_Smooth();
        // Runs the pan button's own OnClick handler through SendMessage.
        PanButton.SendMessage("OnClick");
    }
}
