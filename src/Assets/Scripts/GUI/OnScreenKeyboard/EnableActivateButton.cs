/*
 * Validates the email and activation-code inputs, then posts ClickActivateAccount with the code as
 * data and shows the outcome. Clicking disables every UIButton on this object, shows the spinner
 * and subscribes to ActivationFailed and ActivationIsSeccessful just for that request. Whichever
 * of the two arrives first unsubscribes both and re-enables the buttons. A successful registration
 * elsewhere copies the registration email into this form and focuses the code field.
 */
using UnityEngine;

public class EnableActivateButton : MonoBehaviour 
{
    public UIInput emailInput;
    public UIInput registrationEmailInput;
    public UIInput codeInput;
    public UILabel feedback;
    public GameObject spinner;
    UIButton[] myButtons;

    void Start () 
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "RegistrationIsSeccessful");
        myButtons = GetComponents<UIButton>();
    }

    void OnDestroy() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "RegistrationIsSeccessful");
    }

    /// <summary>
    /// Runs on RegistrationIsSeccessful for the whole lifetime of this component, so the user can
    /// move straight on to entering the code.
    /// </summary>
    void RegistrationIsSeccessful(){
        emailInput.value = registrationEmailInput.value;
        UICamera.selectedObject = codeInput.gameObject;
        iTween.PunchScale (codeInput.gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
    }

    /// <summary>
    /// BroadcastMessage reaches this object and its children, so it triggers this OnClick and any
    /// other OnClick handlers below it.
    /// </summary>
    public void OnSubmit () 
    {
        UICamera.selectedObject = gameObject;
        iTween.PunchScale (gameObject, new Vector3 (0.2f, 0.2f, 0f), 1f);
        BroadcastMessage ("OnClick");
    }

    void OnClick () 
    {
        // Only a non-empty value containing '@' passes: "a@b" is accepted, "ab" is rejected.
        if (emailInput.value == string.Empty || !emailInput.value.Contains("@")) 
        {
            ShowErrorFeedback ("Enter a valid email");
            return;
        }

        if (codeInput.value == string.Empty) {
            ShowErrorFeedback ("Enter an Activation Code");
            return;
        }

        feedback.text = string.Empty;
        foreach(UIButton button in myButtons) {
            button.isEnabled = false;
        }
        spinner.SetActive(true);
        

        NotificationCenter.DefaultCenter().AddObserver(this, "ActivationFailed");
        NotificationCenter.DefaultCenter().AddObserver(this, "ActivationIsSeccessful");

        // Stored on the current user before posting; LoginEmail reads it back when activation
        // succeeds.
        PelteTo.User.use.currentUser.Email = emailInput.value;
        NotificationCenter.DefaultCenter().PostNotification(this, "ClickActivateAccount", codeInput.value);
    }

    void ShowErrorFeedback(string display) {
        feedback.color = Color.red;
        feedback.text = display;
    }

    void ActivationFailed(Notification n) {
        spinner.SetActive(false);
        foreach(UIButton button in myButtons) {
            button.isEnabled = true;
        }
        RemoveObeservers();

        feedback.color = Color.red;
        // The failure message is whatever string the poster put in n.data.
        feedback.text = (string)n.data;
    }

    void ActivationIsSeccessful() {
        spinner.SetActive(false);
        RemoveObeservers();

        feedback.color = Color.green;
        feedback.text = "Success!";
        foreach(UIButton button in myButtons) {
            button.isEnabled = true;
        }
    }

    void RemoveObeservers() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ActivationFailed");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ActivationIsSeccessful");
    }
}
