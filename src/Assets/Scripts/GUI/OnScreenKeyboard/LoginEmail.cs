/*
 * Fills the login email field from the current user, both when the login view is shown and after
 * an activation succeeds. Observers are registered in Awake, while the UIInput on the same
 * GameObject is looked up in Start.
 */
using UnityEngine;

public class LoginEmail : MonoBehaviour 
{
	UIInput myInput;

	void Awake(){
		NotificationCenter.DefaultCenter().AddObserver(this, "ActivationIsSeccessful");
		NotificationCenter.DefaultCenter().AddObserver(this, "ShowLogin");
	}

	void Start () 
    {
        myInput = GetComponent<UIInput>();
    }

	void OnDestroy() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ActivationIsSeccessful");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ShowLogin");
	}

    void ActivationIsSeccessful() {
		// An empty stored email leaves whatever the field already holds.
		if(PelteTo.User.use.currentUser.Email != string.Empty) {
            myInput.value = PelteTo.User.use.currentUser.Email;
        }
    }

	void ShowLogin() {
		// With no current user or no stored email, the field is cleared rather than keeping an
		// earlier value.
		if(PelteTo.User.use.currentUser == null || PelteTo.User.use.currentUser.Email == null) {
			myInput.value = string.Empty;
			return;
		}

		myInput.value = PelteTo.User.use.currentUser.Email;
    }
 }
