/*
 * Checks a registration form's email, password and confirmation fields. If they pass, it disables
 * the buttons, shows a spinner and posts "ClickRegisterUser" with a CAUser. OnSubmit selects this
 * object, plays a punch animation and broadcasts OnClick, so keyboard submission and a button
 * click take the same path. Observers for the two result notifications are added per request.
 * Either result hides the spinner, re-enables the buttons, removes both observers and shows
 * colored feedback.
 */
using UnityEngine;
using PelteTo;

public class EnableRegisterButton : MonoBehaviour 
{
    public UIInput emailInput;
    public UIInput passwordInput;
    public UIInput confirmPasswordInput;
    public UILabel feedback;
    public GameObject spinner;
    UIButton[] myButtons;

    void Start () 
    {
        // Only UIButtons on this same GameObject are collected, and these are the buttons disabled
        // while a request is pending.
        myButtons = GetComponents<UIButton>();
    }

    public void OnSubmit () 
    {
        UICamera.selectedObject = gameObject;
        iTween.PunchScale (gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
        // BroadcastMessage calls OnClick on this object and all its children.
        BroadcastMessage ("OnClick");
    }

    void OnClick () 
    {
        // The email only needs to contain "@" to pass.
        if (emailInput.value == string.Empty || !emailInput.value.Contains("@")) 
        {
            ShowErrorFeedback ("Enter a valid email");
            return;
        }

        if (passwordInput.value == string.Empty) {
            ShowErrorFeedback ("Enter a password");
            return;
        }

        if (passwordInput.value != confirmPasswordInput.value) {
            ShowErrorFeedback ("Passwords do not match");
            return;
        }

        feedback.text = string.Empty;
        foreach(UIButton button in myButtons) {
            button.isEnabled = false;
        }
        spinner.SetActive(true);
        

        NotificationCenter.DefaultCenter().AddObserver(this, "RegistrationFailed");
        NotificationCenter.DefaultCenter().AddObserver(this, "RegistrationIsSeccessful");

        CAUser user = new CAUser();
        user.Password = passwordInput.value;
        user.Email = emailInput.value;
						// The user name is set to the email address.
						user.UserName = emailInput.value;
        NotificationCenter.DefaultCenter().PostNotification(this, "ClickRegisterUser", user);
    }

    void ShowErrorFeedback(string display) {
        feedback.color = Color.red;
        feedback.text = display;
    }

    void RegistrationFailed(Notification n) {
        spinner.SetActive(false);
        foreach(UIButton button in myButtons) {
            button.isEnabled = true;
        }
        RemoveObeservers();

        feedback.color = Color.red;
        // The notification's data is cast to an int status, which is turned into the message text.
        feedback.text = FocusPanelLogic.Registering.ResponseStatusToString((int)n.data);
    }

    void RegistrationIsSeccessful(){
        spinner.SetActive(false);
        RemoveObeservers();

        feedback.color = Color.green;
        feedback.text = "Success! Check your Email for instruction on how to validate your email. Be sure to check your Spam folder.";
        foreach(UIButton button in myButtons) {
            button.isEnabled = true;
        }
    }

    void RemoveObeservers() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "RegistrationFailed");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "RegistrationIsSeccessful");
    }
}
