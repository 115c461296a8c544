/*
 * Shows the one-based number of the focused slide, or 0 when none is focused, refreshing on start
 * and after SetToSlide or FocusSlideIsNull notifications.
 */
using UnityEngine;

public class Presenter_DisplayCurrentSlide : MonoBehaviour
{
    UILabel myLabel;

    void Start()
    {
        myLabel = GetComponent<UILabel>();
        NotificationCenter.DefaultCenter().AddObserver(this, "SetToSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "FocusSlideIsNull");
        UpdateLabel();
    }

	void FocusSlideIsNull(Notification n)
	{
		// The label is refreshed 0.05 seconds later rather than during the notification.
		Invoke("UpdateLabel", 0.05f);
	}

    void SetToSlide(Notification n) 
    {
        Invoke("UpdateLabel", 0.05f);
    }

    void UpdateLabel()
    {
        int slideNum = 0;
        ObvoRa.PresenterSlide focusedSlide = PresenterController.use.focusedSlide;
        if (focusedSlide != null)
        {
            // index is zero-based, so index 0 shows as 1.
            slideNum = focusedSlide.index + 1;
        }
        myLabel.text = slideNum.ToString();
        myLabel.MarkAsChanged();
    }
}
