/*
 * Drives the login form: it validates the email and password, checks for an internet connection
 * through a notification round trip, then switches to the logging-in panel and posts a
 * TryLoginUser notification carrying a CAUser. Error messages appear in the feedback label for
 * three seconds of real time and are cleared by Update. Static fields carry the last email, the
 * pending error text and whether a login was attempted across panel instances, since each panel is
 * destroyed after it fades out.
 */
using UnityEngine;
using System.Collections;
using FocusPanelLogic;
using PelteTo;

namespace FocusPanelLogic
{
    public class LoginUserPanel : MonoBehaviour
    {
        public UIInput emailInput;
        public UIInput passwordInput;
        public GameObject submitButton;
        static bool rememeberMe;
        /// <summary>
        /// Once true, a stored login is no longer submitted automatically, even from a new instance
        /// of this panel.
        /// </summary>
        static bool loginHasBeenAttempted;
        public UILabel feedback;
        /// <summary>
        /// Seconds left to show feedback; -1 means no timer is running.
        /// </summary>
        float displayTimer = -1;

        public GameObject rememberMeBtn;

        public GameObject resetPasswordBtn;
        public GameObject IsLogginInPanel;
        public GameObject ResetPasswordPanel;

        /// <summary>
        /// Set by CheckForInternetConnection_Response and polled by the submit coroutine.
        /// </summary>
        bool receivedInternetResponse;
        bool haveInternetConnection;

        static string lastEmail = string.Empty;
        /// <summary>
        /// Filled by other panels before this one starts, for example by LogginIn after a failed
        /// login.
        /// </summary>
        public static string initialErrorString = string.Empty;

        void Start()
        {
            Invoke("SelectEmailField", 0.5f);

            UIEventListener.Get(submitButton).onClick += ClickOnSubmitLogin;
            UIEventListener.Get(resetPasswordBtn).onClick += ClickOnResetPassword;

            NotificationCenter.DefaultCenter().AddObserver(this, "StoreFocusPanelEmailAddress");
            NotificationCenter.DefaultCenter().AddObserver(this, "CheckForInternetConnection_Response");

            User.Init();

            if (lastEmail != string.Empty)
            {
                emailInput.value = lastEmail;
            }

            // The stored login is checked half a second after start.
            Invoke("CheckForStoredLogin", 0.5f);

            if (initialErrorString != string.Empty)
            {
                // Shows an error passed in from a previous attempt.
                DisplayErrorFeedback(initialErrorString);
            }

            PlayerPrefs.DeleteKey("CA_RememberUser");
            PlayerPrefs.DeleteKey("CA_RememberPass");
        }

        void OnDestroy()
        {
            // The panel is destroyed after it fades out, so both observers are removed here to
            // stop notifications reaching it.
            NotificationCenter.DefaultCenter().RemoveObserver(this, "StoreFocusPanelEmailAddress");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "CheckForInternetConnection_Response");
        }

        void SelectEmailField()
        {
            UICamera.selectedObject = emailInput.gameObject;
            emailInput.isSelected = true;
        }

        void ClickOnResetPassword(GameObject go)
        {
            // Keeps the typed email in the static field so the next panel can read it through
            // GetLastEmail.
            NotificationCenter.DefaultCenter().PostNotification(this, "StoreFocusPanelEmailAddress");
            FocusMenuManager.use.NewFocusMenu(ResetPasswordPanel, FocusMenuTransition.FadeDirection.left);
        }
        
        public void ClickOnSubmitLogin(GameObject go)
        {
            StartCoroutine(DoClickOnSubmitLogin());
        }

        IEnumerator DoClickOnSubmitLogin()
        {
            // Marked before validation, so even a rejected attempt stops the stored-login
            // auto-submit.
            loginHasBeenAttempted = true;

            if (!ValidateEmail())
                yield break;
            if (!ValidatePassword())
                yield break;

            // Both flags are reset so an answer from an earlier check is not reused.
            receivedInternetResponse = false;
            haveInternetConnection = false;
            InternetConnection.use.CheckForInternetConnection();

            // Polls once per frame until the response handler sets the flag.
            while (!receivedInternetResponse)
            {
                yield return null;
            }

            if (!haveInternetConnection)
            {
                DisplayErrorFeedback(I2.Loc.ScriptLocalization_CS.Get("No internet connection detected"));
                yield break;
            }

            // Remember-me is saved only once the connection is confirmed.
            HandleRememberMe();

            // The email is stored before the panel switch, since this panel then fades out and is
            // destroyed.
            NotificationCenter.DefaultCenter().PostNotification(this, "StoreFocusPanelEmailAddress");
            FocusMenuManager.use.NewFocusMenu(IsLogginInPanel, FocusMenuTransition.FadeDirection.left);
            CAUser proposedUser = new CAUser();
            proposedUser.Email = emailInput.value;
            proposedUser.Password = passwordInput.value;
            NotificationCenter.DefaultCenter().PostNotification(this, "TryLoginUser", proposedUser);
        }

        public void SubmitForm()
        {
            ClickOnSubmitLogin(null);
        }

        public static string GetLastEmail()
        {
            return lastEmail;
        }

        void Update()
        {
            if (displayTimer > 0)
            {
                // Counts down with NGUI's RealTime, so the timer keeps running when the time scale
                // changes.
                displayTimer -= RealTime.deltaTime;
            }
            else if (!string.IsNullOrEmpty(feedback.text))
            {
                displayTimer = -1;
                feedback.color = Color.white;
                feedback.text = string.Empty;
                initialErrorString = string.Empty;
                rememberMeBtn.SetActive(true);
            }
        }

        bool ValidatePassword()
        {
            if (string.IsNullOrEmpty(passwordInput.value))
            {
                DisplayErrorFeedback(I2.Loc.ScriptLocalization_CS.Get("Password cannot be empty"));
                return false;
            }
            return true;
        }

        bool ValidateEmail()
        {
            if (string.IsNullOrEmpty(emailInput.value))
            {
                DisplayErrorFeedback(I2.Loc.ScriptLocalization_CS.Get("Email cannot be empty"));
                return false;
            }

            // Only checks that "@" and "." appear somewhere, so "name@host" fails while "a.b@c"
            // passes.
            if (!emailInput.value.Contains("@") || !emailInput.value.Contains("."))
            {
                DisplayErrorFeedback(I2.Loc.ScriptLocalization_CS.Get("Email is invalid"));
                return false;
            }

            return true;
        }

        void DisplayErrorFeedback(string str)
        {
            feedback.color = new Color(0.83f, 0.31f, 0.31f);
            feedback.text = str;
            displayTimer = 3;
            // The remember-me button stays hidden while an error is showing.
            rememberMeBtn.SetActive(false);
        }

        void StoreFocusPanelEmailAddress()
        {
            lastEmail = emailInput.value;
        }

        void CheckForStoredLogin()
        {
            // The fields are filled only when a stored email exists; the password is optional.
            if (PlayerPrefs.HasKey("CA_RememberUser"))
            {
                emailInput.value = PlayerPrefs.GetString("CA_RememberUser");
                if (PlayerPrefs.HasKey("CA_RememberPass"))
                    passwordInput.value = PlayerPrefs.GetString("CA_RememberPass");
                UI_ToggleEvent toggleScript = rememberMeBtn.GetComponent<UI_ToggleEvent>();
                if (toggleScript != null)
                {
                    toggleScript.initalState = true;
                    toggleScript.ForceToggle(true);
                    // Auto-submit needs the toggle component and runs only when no login has been
                    // attempted yet.
                    if (!loginHasBeenAttempted)
                        ClickOnSubmitLogin(null);
                }
            }
        }

        void HandleRememberMe()
        {
            UI_ToggleEvent toggleScript = rememberMeBtn.GetComponent<UI_ToggleEvent>();
            if (toggleScript != null)
            {
                // Persists the choice under the RememberCAUser key and mirrors it in the static
                // flag.
                if (toggleScript.isToggled)
                {
                    PlayerPrefs.SetInt("RememberCAUser", 1);
                    rememeberMe = true;
                }
                else
                {
                    PlayerPrefs.DeleteKey("RememberCAUser");
                    rememeberMe = false;
                }
            }
        }

        void CheckForInternetConnection_Response(Notification n)
        {
            // The data must be a boxed bool; in either case receivedInternetResponse is set last,
            // which releases the waiting coroutine.
            bool response = (bool)n.data;
            if (response)
            {
                haveInternetConnection = true;
            }
            else
            {
                haveInternetConnection = false;
            }
            receivedInternetResponse = true;
        }
    }

}
