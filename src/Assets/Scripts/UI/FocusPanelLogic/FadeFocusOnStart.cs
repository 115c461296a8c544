/*
 * Initializes the focus menu without opening the login panel, then hides it half a second later.
 */
using UnityEngine;
using FocusPanelLogic;

public class FadeFocusOnStart : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		FocusMenuManager.use.Init(true);
		
		Invoke("DoFade", 0.5f);
	}
	
	void DoFade() {
		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
	}
}
