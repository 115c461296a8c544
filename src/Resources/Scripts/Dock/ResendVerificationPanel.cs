/*
 * Resends the email verification message to the email last stored by the login panel. Sub-panels
 * for input, spinner, failure and success are swapped through ShowPanel. Clicking send registers
 * the result observers, shows the spinner and posts the request; whichever result arrives removes
 * the observers and shows the outcome. Number keys also post the same result notifications, which
 * reach the handlers only while a send is pending.
 */
using UnityEngine;
using FocusPanelLogic;
using PelteTo;

namespace FocusPanelLogic {
    public class ResendVerificationPanel : MonoBehaviour {
        public UILabel feedback;
        public GameObject sendButton;
        public GameObject inputPanel;
        public GameObject spinnerPanel;
        public GameObject failPanel;
        public GameObject successPanel;

        /// <summary>
        /// The sub-panel currently active; null before the first ShowPanel.
        /// </summary>
        GameObject cPanel = null;

        void ShowPanel(GameObject panel) {
            // Showing the current panel again does nothing; otherwise the previous panel is
            // hidden, if there is one, and then the new one is shown.
            if (panel == cPanel)
                return;

            if (cPanel != null)
                cPanel.SetActive(false);

            panel.SetActive(true);
            cPanel = panel;
        }

        // Update is called once per frame
        void Update() {
            // Keys 0, 1, 3 and 8 post success, or failure with codes 1, 30 and 8; without
            // registered observers nothing handles them.
            if (Input.GetKeyDown(KeyCode.Alpha0))
                NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Success");

            if (Input.GetKeyDown(KeyCode.Alpha1))
                NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail", 1);

            if (Input.GetKeyDown(KeyCode.Alpha3))
                NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail", 30);

            if (Input.GetKeyDown(KeyCode.Alpha8))
                NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail", 8);
        }

        void Start() {
            UIEventListener.Get(sendButton).onClick += ClickOnSend;

            ShowPanel(inputPanel);

            // The registration controller is set up before any send.
            RegistrationController.use.DoInit();
        }

        void ClickOnSend(GameObject go) {
            // Observers are registered only for each send, so results that arrive while no request
            // is pending are ignored.
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Fail");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Fail_Message");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Success");

            ShowPanel(spinnerPanel);

            // The email comes from LoginUserPanel, which stores it before switching to this panel.
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification", LoginUserPanel.GetLastEmail());
        }

        void ClickResendEmailVerification_Fail(Notification n) {
            // Observers are removed first so only the first result of a send is handled.
            RemoveObeservers();

            int feedbackString = (int)n.data;

            string emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("An unhandled exception has occured");
            // Codes 8 and 30 get specific messages; any other code, such as 1, keeps the generic
            // one.
            if (feedbackString == 8) {
                emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("The AWS Service is unavailable");
            }
            else if (feedbackString == 30) {
                emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("Email address has not been registered");
            }
            feedback.text = I2.Loc.ScriptLocalization_CS.Get("Resending Email failed:") + emailDeliveryFailureReason;
            ShowPanel(failPanel);
        }

        void ClickResendEmailVerification_Fail_Message(Notification n) {
            RemoveObeservers();
            string message = (string)n.data;
            string emailDeliveryFailureReason = I2.Loc.ScriptLocalization_CS.Get("An unhandled exception has occured");
            // A server message is used only when it has non-whitespace text; otherwise the generic
            // reason is shown.
            if (message.Trim().Length > 0)
                emailDeliveryFailureReason = message;

            feedback.text = I2.Loc.ScriptLocalization_CS.Get("Resending Email failed:") + emailDeliveryFailureReason;
            ShowPanel(failPanel);
        }

        void ClickResendEmailVerification_Success() {
            RemoveObeservers();
            ShowPanel(successPanel);
        }

        void RemoveObeservers() {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Fail");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Fail_Message");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Success");
        }
    }
}
