/*
 * Advances slides on a timer. F9 toggles auto play, and turning it on posts GoToNextSlide at once.
 * While it runs, another GoToNextSlide is posted each time the elapsed time passes the current
 * transition time plus a fixed pause. Each DoStateTransition notification refreshes that
 * transition time.
 */
using UnityEngine;

public class Presenter_AutoPlay : MonoBehaviour
{
    bool DoAutoPlay = false;
    float currentTime = 0;
    float timeToApplySlide = 3.5f;
    float timeBetweenSlides = 2.0f;

    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F9))
        {
            DoAutoPlay = !DoAutoPlay;
            currentTime = 0;
            Debug.Log("Presenter Auto Play: " + DoAutoPlay);
            if (DoAutoPlay)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "GoToNextSlide");
            }
        }
        if (DoAutoPlay == true)
        {
            currentTime += Time.deltaTime;
            // With the defaults 3.5 + 2.0, the next slide is requested after 5.5 seconds and the
            // timer restarts.
            if (currentTime > (timeToApplySlide + timeBetweenSlides))
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "GoToNextSlide");
                currentTime = 0;
            }
        }
    }

    void DoStateTransition(Notification n)
    {
        TransitionAnatomyState transition = (TransitionAnatomyState)n.data;
        // Only the duration is kept, so the next wait becomes this duration plus
        // timeBetweenSlides.
        timeToApplySlide = transition.transitionDuration;
    }
}
