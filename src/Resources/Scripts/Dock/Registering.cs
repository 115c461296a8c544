/*
 * Turns registration notifications into a change of the focused menu panel. Awake subscribes to
 * two notification names. Success and failure each open their own panel through
 * FocusMenuManager.use. On failure, a readable message is first built from the numeric status
 * carried in the notification.
 */
using UnityEngine;
using FocusPanelLogic;
using PelteTo;

namespace FocusPanelLogic {
    public class Registering : MonoBehaviour {
        public GameObject OnRegisterSuccessPanel;
        public GameObject OnRegisterFailPanel;

        // Use this for initialization
        void Awake() {
            NotificationCenter.DefaultCenter().AddObserver(this, "RegistrationFailed");
            NotificationCenter.DefaultCenter().AddObserver(this, "RegistrationIsSeccessful");
        }

        // Update is called once per frame
        void Update() {

        }

        void RegistrationIsSeccessful() {
            // Sets the shared transition direction before the new menu is requested, so it applies
            // to this transition; the failure path leaves whatever direction was last set.
            FocusMenuTransition.direction = FocusMenuTransition.FadeDirection.up;
            FocusMenuManager.use.NewFocusMenu(OnRegisterSuccessPanel, FocusMenuTransition.FadeDirection.left);
        }

        void RegistrationFailed(Notification n) {
            // Unboxing requires n.data to hold an int; any other type throws InvalidCastException.
            // The message is stored before NewFocusMenu is called.
            int reason = (int)n.data;
            RegistrationFailedPanel.feedbackString = ResponseStatusToString(reason);
            FocusMenuManager.use.NewFocusMenu(OnRegisterFailPanel, FocusMenuTransition.FadeDirection.left);
        }

        /// <summary>
        /// Maps a status code to a message. For example, 2 gives the already-registered text, while
        /// any code other than -1 and 1 through 5, including 0, falls back to the generic log
        /// message.
        /// </summary>
        public static string ResponseStatusToString(int errorCode) {
            string feedbackString = "Unable to Register. Please check the log.";
            if (errorCode == 1) {
                feedbackString = "Unable to Register because the License key not found.";
            }
            else if (errorCode == 2) {
                feedbackString = "Unable to Register because this Email has already been registered.";
            }
            else if (errorCode == -1) {
                feedbackString = "Unable to Register due to an unhandled exception. Please check the log.";
            }
            else if (errorCode == 3) {
                feedbackString = "Password is invalid. Your password must be at least 8 characters long and contain at least one number.";
            }
            else if(errorCode == 4) {
                feedbackString = "Unable to Register; the license seat count has been exceeded.";
            }
            else if (errorCode == 5) {
                feedbackString = "Unable to Register; the license has expired.";
            }

            return feedbackString;
        }
    }

}
