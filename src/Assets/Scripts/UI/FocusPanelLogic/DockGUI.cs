/*
 * Enables or greys out the dock's two session buttons to match whether the user can access
 * sessions. The check runs again on Start, on enable, on each new focus menu and on the
 * UserCanAccessSessions_Update notification.
 */
using UnityEngine;
using PelteTo;
using FocusPanelLogic;

public class DockGUI : MonoBehaviour {
	
	public UIButton HomeButton;
	
	public UIButton OpenSessionButton;
	public UIButton NewSessionButton;
	
	public UIButton UserProfileButton;
	public UIButton SettingsButton;
	
	void Awake() {
		NotificationCenter.DefaultCenter().AddObserver(this, "UserCanAccessSessions_Update");
	}
	
	// Use this for initialization
	void Start () {
		FocusMenuManager.use.OnNewFocusMenu += HandleOnNewFocusMenu;
		
		CheckIfButtonsShouldBeEnabled();
	}
	
	void OnEnable() {
		CheckIfButtonsShouldBeEnabled();
	}
	
	void HandleOnNewFocusMenu ()
	{
		CheckIfButtonsShouldBeEnabled();
	}
	
	void UserCanAccessSessions_Update() {
		CheckIfButtonsShouldBeEnabled();
	}
	
	void CheckIfButtonsShouldBeEnabled() {
		if(PelteTo.User.use.userCanAccessSessions) {
			SetButtonEnabled(OpenSessionButton, true);
			SetButtonEnabled(NewSessionButton, true);
		} else {
			SetButtonEnabled(OpenSessionButton, false);
			SetButtonEnabled(NewSessionButton, false);
		}
	}
	
	void SetButtonEnabled(UIButton button, bool state) {
		// Besides the UIButton component itself, the visual state is set instantly and any
		// BoxCollider is toggled, so the button stops receiving clicks.
		button.enabled = state;
		if(state==true) {
			button.SetState(UIButtonColor.State.Normal, true);
		} else {
			button.SetState(UIButtonColor.State.Disabled, true);
		}
		
		BoxCollider b = button.GetComponent<BoxCollider>();
		if(b != null) b.enabled = state;
	}
}
