/*
 * Posts "ShowFocusPanel" on click; observers of that notification show the focus panel.
 */
using UnityEngine;

public class ShowFocusMenuOnClick : MonoBehaviour 
{
	void OnClick()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "ShowFocusPanel");
	}
}
