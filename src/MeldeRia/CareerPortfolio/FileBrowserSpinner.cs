/*
 * Fades a busy indicator in on ShowFileBrowserSpinner, whose data string becomes its label, and
 * fades it out on HideFileBrowserSpinner.
 */
using UnityEngine;

public class FileBrowserSpinner : MonoBehaviour {
	private	UILabel			feedback;
    private bool            isShown = false;

	//=================

	private void		Start()
	{		
        feedback = gameObject.GetComponentInChildren<UILabel>();

        NotificationCenter.DefaultCenter().AddObserver(this, "ShowFileBrowserSpinner");
        NotificationCenter.DefaultCenter().AddObserver(this, "HideFileBrowserSpinner");
	}
	
	//=================

	private void		ShowFileBrowserSpinner(Notification n)
	{
        string feedbackValue = (string)n.data;

        feedback.text = feedbackValue;
        // isShown keeps repeated show notifications from restarting the half-second fade-in; later
        // ones only replace the text.
        if (!isShown) {
            TweenAlpha.Begin(this.gameObject, .5f, 1f);
            isShown = true;
        }
	}

    //=================

    private void		HideFileBrowserSpinner()
	{
        isShown = false;
        TweenAlpha.Begin(this.gameObject, .25f, 0f);
	}
}
