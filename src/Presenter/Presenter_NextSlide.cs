/*
 * Drives the next-slide button. A click or a GoToNextSlide notification posts SetToSlide with the
 * data of the controller's next slide, falling back to the first slide so the sequence wraps. The
 * button is enabled only while a next slide exists. Controller events recheck this at once, and
 * slide notifications recheck it through a 0.05 second delayed call. OnDestroy removes the
 * controller handlers.
 */
using UnityEngine;
using ObvoRa;

public class Presenter_NextSlide : MonoBehaviour
{
    UIButton myButton;
    float time = 1.0f;
    Vector3 punch = new Vector3(0, 0.02f, 0);

    // Use this for initialization
    void Start()
    {
        myButton = GetComponent<UIButton>();
        NotificationCenter.DefaultCenter().AddObserver(this, "SetToSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "RemoveSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "GoToNextSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "FocusedSlideSetFromLastFocusedSlideGuid");
        PresenterController.use.OnSlideListChange += SetEnabledState;
        PresenterController.use.OnAllowNextUpdate += SetEnabledState;
        PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
    }

    void HandleOnFocusedSlideChange(PresenterSlideData_v1 obj)
    {
        SetEnabledState();
    }

    void OnClick()
    {
        // When the controller disallows advancing, both clicks and auto play requests are ignored
        // and the button is left as it is.
        if (!PresenterController.use.allowNextSlide)
        {
            return;
        }

        PresenterSlide slide = PresenterController.use.nextSlide;

        // GoToNextSlide can reach this even while the button is disabled for lack of a next slide;
        // the show then restarts at the first slide.
        if (slide == null)
        {
            slide = PresenterController.use.firstSlide;
        }

        PresenterSlideData_v1 data = null;
        if (slide != null)
        {
            data = slide.myData;
        }

        if (data != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", data);
        }
        else
        {
            // If neither the next nor the first slide has data, nothing is posted and the button
            // is disabled instead.
            myButton.isEnabled = false;
        }
    }

    void RemoveSlide(Notification n)
    {
        Invoke("SetEnabledState", 0.05f);
    }

    void SetToSlide(Notification n)
    {
        Invoke("SetEnabledState", 0.05f);
    }

    void FocusedSlideSetFromLastFocusedSlideGuid()
    {
        Invoke("SetEnabledState", 0.05f);
    }

    void SetEnabledState()
    {
        PresenterSlide nS = PresenterController.use.nextSlide;
        // The enabled state depends only on nextSlide; allowNextSlide is checked only when a click
        // arrives.
        myButton.isEnabled = (nS == null) ? false : true;
    }

    void GoToNextSlide(Notification n)
    {
        OnClick();
    }

    void OnDestroy()
    {
        // The controller may already be gone at teardown, leaving nothing to unsubscribe from.
        if (PresenterController.use == null)
        {
            return;
        }

        PresenterController.use.OnSlideListChange -= SetEnabledState;
        PresenterController.use.OnFocusedSlideChange -= HandleOnFocusedSlideChange;
        PresenterController.use.OnAllowNextUpdate -= SetEnabledState;

    }
}
