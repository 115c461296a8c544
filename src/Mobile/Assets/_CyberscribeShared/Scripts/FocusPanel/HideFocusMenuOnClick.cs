/*
 * Posts "HideFocusPanel" on click; observers of that notification hide the focus panel.
 */
using UnityEngine;

public class HideFocusMenuOnClick : MonoBehaviour 
{
	void OnClick()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
	}
}
