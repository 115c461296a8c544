/*
 * Fills the login password field. When the login view is shown, it takes the current user's stored
 * password, or clears the field if there is none. After an activation succeeds, it takes the
 * registration form's password when available; otherwise it focuses this field and gives it a
 * punch animation to prompt the user.
 */
using UnityEngine;

public class LoginPassword : MonoBehaviour 
{
    public UIInput registrationPassword;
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
        // Both the stored password and the registration field must be non-empty for the copy;
        // otherwise the user is prompted to type the password here.
        if(PelteTo.User.use.currentUser.Password != string.Empty && registrationPassword.value != string.Empty) {
            myInput.value = registrationPassword.value;
        }else{
            UICamera.selectedObject = gameObject;
            iTween.PunchScale (gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
        }
    }

    void ShowLogin() {
		if(PelteTo.User.use.currentUser == null || PelteTo.User.use.currentUser.Password == null) {
            myInput.value = string.Empty;
            return;
        }

        myInput.value = PelteTo.User.use.currentUser.Password;
    }
 }
