/*
 * Requests a password reset email for the entered address. The address is checked locally first,
 * and an invalid one goes straight to the failure panel. A valid one shows the spinner, registers
 * result observers and posts the request; the first result removes the observers and shows the
 * success or failure panel.
 */
using UnityEngine;
using PelteTo;

public class ResetPasswordPanel : MonoBehaviour {
    public UIInput emailInput;
    public UILabel feedback;
    public GameObject sendButton;
    public GameObject inputPanel;
    public GameObject spinnerPanel;
    public GameObject failPanel;
    public GameObject successPanel;

    GameObject cPanel = null;

    void ShowPanel(GameObject panel)
    {
        // Skips the panel already shown; the previous panel is hidden only when there is one.
        if (panel == cPanel)
            return;

        if (cPanel != null)
            cPanel.SetActive(false);
    
        panel.SetActive(true);
        cPanel = panel;
    }

    void Update() {

    }

    void Start()
    {
        UIEventListener.Get(sendButton).onClick += ClickOnSend;

        ShowPanel(inputPanel);
    }

    void ClickOnSend(GameObject go)
    {
        // Same loose check as the login form: empty text, or text lacking "@" or ".", is rejected
        // without a request.
        if (emailInput.value == string.Empty || !emailInput.value.Contains("@") || !emailInput.value.Contains(".")) {
            feedback.text = I2.Loc.ScriptLocalization_CS.Get("Email is invalid");
            ShowPanel(failPanel);
        }
        else {
            ShowPanel(spinnerPanel);

            // Observers are added only after validation, so a rejected address leaves none
            // registered.
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickResetPassword_Fail");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickResetPassword_Success");

            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword", emailInput.value);
        }
    }

    public void SubmitForm()
    {
        // The clicked object is not used, so null is accepted.
        ClickOnSend(null);
    }

    void ClickResetPassword_Fail(Notification n)
    {
        RemoveObeservers();

        int feedbackString = (int)n.data;

        // Codes 8 and 30 have their own reasons; any other code keeps the generic text, joined to
        // the prefix with a space.
        string emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("An unhandled exception has occured");
        if (feedbackString == 8) {
            emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("The AWS Service is unavailable");
        }
        else if (feedbackString == 30) {
            emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("Email address has not been registered");
        }
        feedback.text = I2.Loc.ScriptLocalization_CS.Get("Resetting password failed:") + " " + emailDeliveryFailureReason;
        ShowPanel(failPanel);
    }

    void ClickResetPassword_Success()
    {
        RemoveObeservers();
        ShowPanel(successPanel);
    }

    void RemoveObeservers()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResetPassword_Fail");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResetPassword_Success");
    }
}
