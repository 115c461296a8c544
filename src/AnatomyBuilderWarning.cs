/*
 * Fades a warning panel in when an AnatomyBuilderNumObjectsSelected notification reports more than
 * 2500 selected objects, and out otherwise, using the panel's TweenAlpha.
 */
using UnityEngine;

public class AnatomyBuilderWarning : MonoBehaviour {

	//
	//	These are the Warning optics.
	//
	public UILabel WarningLabel;
	public UIPanel WarningPanel;
	
	private int objectAmountToTriggerWarning = 2500;	
	
	void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "AnatomyBuilderNumObjectsSelected");
	}
	
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "AnatomyBuilderNumObjectsSelected");
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	
	void AnatomyBuilderNumObjectsSelected(Notification n)
	{
		// The payload must be a boxed int. The test is strict, so a count of 2500 hides the
		// warning and 2501 shows it.
		int NumObjectsSelected = (int)n.data;
		
		if(NumObjectsSelected > objectAmountToTriggerWarning)
			ShowWarning();
		else
			HideWarning();
	}
	
	
	void ShowWarning()
	{
		//
		//	Fade in.
		//
		if(WarningPanel.alpha < 1.0f)
		{
			// The fade is skipped once the panel is fully shown; HideWarning mirrors this at zero
			// alpha.
			TweenAlpha ta = WarningPanel.GetComponent<TweenAlpha>();
            ta.PlayForward();
		}
	}
	
	void HideWarning()
	{
		//
		//	Fade out.
		//
		if(WarningPanel.alpha > 0.0f)
		{
			TweenAlpha ta = WarningPanel.GetComponent<TweenAlpha>();
            ta.PlayReverse();
		}
	}

}
