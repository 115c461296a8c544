/*
 * Registration form. Submit validates the email and then the password, stopping at the first
 * failure with a timed error message that hides the submit button. On success it switches to the
 * registering panel and builds a CAUser with the email as user name. It also sets or clears the
 * optional key override, stores the email, and posts "ClickRegisterUser" with the user. The static
 * lastEmail outlives each panel, so a newly opened form is refilled with the last email.
 */
using UnityEngine;
using I2.Loc;

namespace FocusPanelLogic
{
    public class UserRegisterPanel : MonoBehaviour
    {
        public UIInput emailInput;
        public UIInput passwordInput;
        public UIInput confirmPasswordInput;
        public GameObject submitButton;
        public UILabel feedback;

        public GameObject legalBtn;

        public GameObject LegalPanel;
        public GameObject IsRegisteringPanel;

        public GameObject AddLicenseKeyBtn;
        public UIInput OptionalLicsenseKey;

        /// <summary>
        /// Seconds left for the current error; -1 when none is shown.
        /// </summary>
        private float displayTimer = -1;

        private static string lastEmail = string.Empty;

        void Start()
        {
            RegistrationController.Init();
            UIEventListener.Get(submitButton).onClick += ClickOnSubmitRegistration;
            UIEventListener.Get(legalBtn).onClick += ClickOnLegal;

            UIEventListener.Get(AddLicenseKeyBtn).onClick += ClickOnAddLicenseKey;
            // Every live panel observes this notification, so a post from any panel copies its
            // email field into lastEmail.
            NotificationCenter.DefaultCenter().AddObserver(this, "StoreFocusPanelEmailAddress");

            if(lastEmail != string.Empty)
            {
                emailInput.value = lastEmail;
            }
        }

		/// <summary>
		/// Removes the observer so the notification no longer reaches this panel after it is
		/// destroyed.
		/// </summary>
		void OnDestroy()
		{
			NotificationCenter.DefaultCenter().RemoveObserver(this, "StoreFocusPanelEmailAddress");
        }


        public void ClickOnSubmitRegistration(GameObject go)
        {
            if (!ValidateEmail())
            {

                return;
            }
            if(!ValidatePassword())
            {
                return;
            }
            FocusMenuManager.use.NewFocusMenu(IsRegisteringPanel, FocusMenuTransition.FadeDirection.left);

            CAUser caUser = new CAUser();
            caUser.Email = emailInput.value;
            caUser.Password = passwordInput.value;
            caUser.UserName = emailInput.value;

            // The key is trimmed, and a blank or whitespace-only entry clears any earlier
            // override.
            if(OptionalLicsenseKey.value.Trim().Length > 0)
            {
                RegistrationController.use.optionalOverrideUserKey = OptionalLicsenseKey.value.Trim();
            }
            else 
            {
                RegistrationController.use.optionalOverrideUserKey = string.Empty;
            }
            // The email is stored before the registration request is posted.
            NotificationCenter.DefaultCenter().PostNotification(this, "StoreFocusPanelEmailAddress");
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickRegisterUser", caUser);
        }

        private void ClickOnLegal(GameObject go)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "StoreFocusPanelEmailAddress");
            FocusMenuManager.use.NewFocusMenu(LegalPanel, FocusMenuTransition.FadeDirection.left);
        }

        private void ClickOnAddLicenseKey(GameObject go)
        {
            AddLicenseKeyBtn.SetActive(false);
            OptionalLicsenseKey.gameObject.SetActive(true);
        }

        public void SubmitForm()
        {
            // The button argument is never read, so null is passed.
            ClickOnSubmitRegistration(null);
        }

        void Update()
        {
            // Counts down in real time. After 3 seconds the message is cleared, its colour reset
            // and the submit button shown again.
            if (displayTimer > 0)
                displayTimer -= RealTime.deltaTime;
            else if (!string.IsNullOrEmpty(feedback.text))
            {
                displayTimer = -1;
                feedback.color = Color.white;
                feedback.text = string.Empty;
                submitButton.SetActive(true);
            }
        }

        /// <summary>
        /// Checks run in order: empty, mismatch with the confirmation, fewer than 8 characters, no
        /// digit. "abcdefg1" passes, while "abcdefgh" fails on the digit rule.
        /// </summary>
        private bool ValidatePassword()
        {
            if (string.IsNullOrEmpty(passwordInput.value))
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Password cannot be empty"));
                return false;
            }
            if (passwordInput.value != confirmPasswordInput.value)
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Passwords do not match"));
                return false;
            }
            if (passwordInput.value.Length < 8)
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Password must be at least 8 characters long"));
                return false;
            }
            if (!PelteTo.Utilities.ContainsNumber(passwordInput.value))
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Password must contain at least one number"));
                return false;
            }
            return true;
        }

        private bool ValidateEmail()
        {
            if (string.IsNullOrEmpty(emailInput.value))
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Email cannot be empty"));
                return false;
            }
            if (!emailInput.value.Contains("@") || !emailInput.value.Contains("."))
            {
                DisplayErrorFeedback(ScriptLocalization_CS.Get("Email is invalid"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hiding submit blocks another attempt until Update clears the message.
        /// </summary>
        private void DisplayErrorFeedback(string str)
        {
            feedback.color = new Color(0.83f, 0.31f, 0.31f);
            feedback.text = str;
            displayTimer = 3;

            submitButton.SetActive(false);
        }

        private void StoreFocusPanelEmailAddress()
        {
            lastEmail = emailInput.value;
        }
    }
}
