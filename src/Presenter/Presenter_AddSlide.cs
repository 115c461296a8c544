using UnityEngine;

// The slide strip's add button, the last item of its folded list: a new slide of the current scene goes in its place.
public class Presenter_AddSlide : MonoBehaviour
{
    void OnClick()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "ClickOnMakeNewSlide", PresenterController.use.slideCount);
    }
}
