/*
 * Sets a release-status banner once at startup. Alpha and beta builds get a visible label, and any
 * other status clears the text and hides the widget by setting its alpha to zero.
 */
using UnityEngine;

public class BuildVersionFeedback : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		UIWidget widget = GetComponent<UIWidget>();
		UILabel label = GetComponentInChildren<UILabel>();
		
		if (PelteTo.Version.use.version.releaseStatus == PelteTo.Version.ReleaseStatus.Alpha)
		{
			label.text = "Alpha Build. For internal evaluation only.";
			widget.alpha = 1;
		}
		else if (PelteTo.Version.use.version.releaseStatus == PelteTo.Version.ReleaseStatus.Beta)
		{
			label.text = "Beta";
			widget.alpha = 1;	
		}
		else
		{
			label.text = string.Empty;
			widget.alpha = 0;	
		}
	}
}
