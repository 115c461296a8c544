/*
 * Supplies the tooltip text for a slide: its title, or "Slide N" with the one-based index when the
 * title is empty, before the base tooltip runs.
 */
using UnityEngine;

public class Presenter_SlideTooltip : SimpleTooltip 
{
    ObvoRa.PresenterSlide myButton;

	// Use this for initialization
	void Start () {

        myButton = GetComponent<ObvoRa.PresenterSlide>();
	}

    public override void OnTooltip(bool show)
    {
        // Without a PresenterSlide on this object, the base tooltip is never called.
        if (myButton == null)
        {
            return;
        }
        if (myButton.title == string.Empty)
        {
            int slideNumber = myButton.index + 1;
            displayString = "Slide " + slideNumber;
        }
        else
        {
            displayString = myButton.title;
        }
        base.OnTooltip(show);
    }
}
