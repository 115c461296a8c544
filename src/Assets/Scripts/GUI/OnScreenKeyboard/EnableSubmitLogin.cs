/*
 * Drives the login button: it is enabled only while both the email and password inputs hold text.
 * A click disables the buttons, shows the spinner and posts TryLoginUser with a CAUser built from
 * the inputs. LoginFailed and LoginIsSeccessful are observed only while that request is pending.
 * After a successful activation, the login is submitted automatically if both fields are filled by
 * then.
 */
using UnityEngine;
using PelteTo;

public class EnableSubmitLogin : MonoBehaviour 
{
    public UIInput emailInput;
    public UIInput passwordInput;
    public GameObject spinner;
    UIButton[] myButtons;

    // Use this for initialization
    void Start () 
    {
        myButtons = GetComponents<UIButton>();
        // Both inputs share one handler, so editing either field re-evaluates whether submitting
        // is allowed.
        EventDelegate.Add(emailInput.onChange, OnInputChange, false);
        EventDelegate.Add(passwordInput.onChange, OnInputChange, false);
        NotificationCenter.DefaultCenter().AddObserver(this, "ActivationIsSeccessful");
    }

    void OnDestroy() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ActivationIsSeccessful");
    }

    /// <summary>
    /// Buttons are re-enabled before the broadcast so that button components on this object can
    /// still react to the OnClick it sends.
    /// </summary>
    public void OnSubmit () 
    {
        if (passwordInput.value != string.Empty && emailInput.value != string.Empty)
        {
            foreach(UIButton button in myButtons) {
                button.isEnabled = true;
            }
            UICamera.selectedObject = gameObject;
            iTween.PunchScale (gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
            BroadcastMessage ("OnClick");
        }
    }

    void ActivationIsSeccessful() {
        if (emailInput.value != string.Empty && passwordInput.value != string.Empty)
        {
            foreach(UIButton button in myButtons) {
                button.isEnabled = true;
            }
            UICamera.selectedObject = gameObject;
            iTween.PunchScale (gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
            BroadcastMessage ("OnClick");
        }
    }

    /// <summary>
    /// Example: email "a@b" with an empty password disables every button; typing one password
    /// character enables them.
    /// </summary>
    void OnInputChange () 
    {
        bool canSubmit = false;
        if (emailInput.value.Length > 0 && passwordInput.value.Length > 0)
        {
            canSubmit = true;
        }

        foreach(UIButton button in myButtons) {
            button.isEnabled = canSubmit;
        }
    }

    void OnClick () 
    {
        // Disabling here blocks repeated submissions until LoginFailed re-enables the buttons; on
        // success they are left disabled.
        foreach(UIButton button in myButtons) {
            button.isEnabled = false;
        }
        spinner.SetActive(true);

        NotificationCenter.DefaultCenter().AddObserver(this, "LoginFailed");
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");

        CAUser user = new CAUser();
        user.Email = emailInput.value;
        user.Password = passwordInput.value;
        NotificationCenter.DefaultCenter().PostNotification(this, "TryLoginUser", user);
    }

    void LoginFailed(Notification n) {
        spinner.SetActive(false);
        foreach(UIButton button in myButtons) {
            button.isEnabled = true;
        }
        RemoveObeservers();
    }

    /// <summary>
    /// Hides the spinner and stops listening; the success text is set by HandleLoginFeedback.
    /// </summary>
    void LoginIsSeccessful(){
        spinner.SetActive(false);
        RemoveObeservers();
    }

    void RemoveObeservers() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginFailed");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginIsSeccessful");
    }
}
