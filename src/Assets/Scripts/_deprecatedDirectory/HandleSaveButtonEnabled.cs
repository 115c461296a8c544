/*
 * Enables or disables the sibling buttons to match whether the session can be saved, rechecking on
 * each session parameter change.
 */
using UnityEngine;

public class HandleSaveButtonEnabled : MonoBehaviour {

	SetAllButtonsEnabledState myButton;

	void Start () {
		myButton = GetComponent<SetAllButtonsEnabledState>();
		PelteTo.SessionManager.use.OnSessionParametersChange += HandleOnSessionParametersChange;
		// Run once at start so the buttons are right before any change arrives.
		HandleOnSessionParametersChange();
	}
	
	void HandleOnSessionParametersChange ()
	{
		myButton.SetButtonsEnabled (PelteTo.SessionManager.use.sessionCanBeSaved);
	}
}
