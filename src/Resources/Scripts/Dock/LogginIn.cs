/*
 * Listens for the login result notifications and routes to the next focus panel. On success it
 * opens the success panel sliding up and shows the dock with the underline on its first icon.
 * Failure code 32 opens the email-verification panel; any other code stores a readable message for
 * the login panel before showing the failure panel.
 */
using UnityEngine;
using FocusPanelLogic;
using PelteTo;

namespace FocusPanelLogic {
    public class LogginIn : MonoBehaviour {
        public GameObject OnLoginSuccessPanel;
        public GameObject OnLoginFailPanel;
        public GameObject EmailNeedsVeririficationPanel;
      
        // Use this for initialization
        void Awake() {
            // Registered in Awake so results posted before this object's Start are still received;
            // the names match the handler methods below.
            NotificationCenter.DefaultCenter().AddObserver(this, "LoginFailed");
            NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
        }

        // Update is called once per frame
        void Update() {

        }

        void LoginIsSeccessful() {
            FocusMenuTransition.direction = FocusMenuTransition.FadeDirection.up;
            FocusMenuManager.use.NewFocusMenu(OnLoginSuccessPanel, FocusMenuTransition.FadeDirection.up);
            NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", 1);
            DockManager.use.ResetDockIconNumber();
            DockManager.use.ShowDock();
        }

        void LoginFailed(Notification n) {
            // The notification data must hold a boxed int, or the cast throws.
            int reason = (int)n.data;

            if (reason == 32) {
                FocusMenuManager.use.NewFocusMenu(EmailNeedsVeririficationPanel, FocusMenuTransition.FadeDirection.left);
            }
            else {
                // Set before the panel switch because LoginUserPanel reads this static in its
                // Start and shows it as error feedback.
                LoginUserPanel.initialErrorString = ResponseStatusToString(reason);
                FocusMenuManager.use.NewFocusMenu(OnLoginFailPanel, FocusMenuTransition.FadeDirection.right);
            }
        }

        string ResponseStatusToString(int errorCode) {
            // Codes without a branch keep this default: 7, for example, gives the generic message,
            // while 2 gives the invalid credentials text.
            string feedbackString = "Unable to Authenticate user. Please check the log";
            if (errorCode == 32) {
                feedbackString = "This email has not been validated. Please check your email for instructions.";
            }
            else if (errorCode == 2) {
                feedbackString = "Invalid user name or password.";
            }
            else if (errorCode == -1) {
                feedbackString = "Unhandled exception. Please check the log.";
            }
            else if (errorCode == 8) {
                feedbackString = "Unable to create AWS Federated User";
            }
            return feedbackString;
        }
    }

}
