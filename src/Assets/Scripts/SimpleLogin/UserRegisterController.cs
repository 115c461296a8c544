/*
 * Validates a registration form and, when every field passes, runs a coroutine that posts the
 * license key through DrariVo.RegisterKey and polls it each frame. Errors and the outcome go to
 * the sibling UserRegisterView found in Start, so Start must run before SubmitClicked. On a zero
 * status the key is kept in the shared WebSessionDirectory state and the window hides.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class UserRegisterController : MonoBehaviour 
{
    /// <summary>
    /// Set once in Start; stays null if the GameObject has no UserRegisterView.
    /// </summary>
    UserRegisterView userRegisterView;

	// Use this for initialization
    void Start()
    {
        userRegisterView = GetComponent<UserRegisterView>();
    }

    /// <summary>
    /// Checks run in a fixed order and only the first failure is shown; email is not checked.
    /// </summary>
    public void SubmitClicked(string username, string password, string confirmPassword, string email, string licenseKey)
    {
        Debug.Log(username + "," + email);

        string localePassword = I2.Loc.ScriptLocalization_CS.Get("Passwords must be at least 8 characters, have at least one digit, and have no spaces.");

        if (WebSessionDirectory.Instance != null)
        {
            if (string.IsNullOrEmpty(username))
            {
                userRegisterView.SetErrorMessage(I2.Loc.ScriptLocalization_CS.Get("Invalid Username."));
            }
            else if (string.IsNullOrEmpty(password) || password.Length < 8 || !Regex.IsMatch(password, "^(?=.*[0-9])(?=.*[a-z])(\\S+)$", RegexOptions.IgnoreCase))
            {
                // The lookaheads demand a digit and a letter (case ignored), and \S+ allows no
                // whitespace; "abcdefg1" passes, "12345678" fails for lacking a letter.
                userRegisterView.SetErrorMessage(localePassword);
            }
            else if (string.IsNullOrEmpty(confirmPassword))
            {
                userRegisterView.SetErrorMessage(I2.Loc.ScriptLocalization_CS.Get("Please confirm your password."));
            }
            else if (password != confirmPassword)
            {
                userRegisterView.SetErrorMessage(I2.Loc.ScriptLocalization_CS.Get("Passwords do not match."));
            }
            else if (string.IsNullOrEmpty(licenseKey))
            {
                userRegisterView.SetErrorMessage(I2.Loc.ScriptLocalization_CS.Get("Invalid license key."));
            }
            else
            {
                // Clears any earlier error before the request starts.
                userRegisterView.SetErrorMessage(string.Empty);
                StartCoroutine(Register(username, password, email, licenseKey, 0));    
            }                
        }
        else
        {
            userRegisterView.SetErrorMessage(I2.Loc.ScriptLocalization_CS.Get("Web Session Directory not available."));
        }
    }

    IEnumerator Register(string username, string password, string email, string licenseKey, int seatsToConsume)
    {
        DrariVo.RegisterKey reg = new DrariVo.RegisterKey(licenseKey, seatsToConsume);
        StartCoroutine(reg.Post());

        // Waiting one frame lets the posted coroutine start before its flags are read.
        yield return null;
        while (!reg.PostComplete)
        {
            // An error ends this coroutine at once, so no response is read.
            if (reg.ErrorWasThrown)
            {
                userRegisterView.SetErrorMessage(reg.ErrorMessage);
                yield break;
            }

            yield return null;
        }

        EvroNoBase resp = reg.GetResponse();
        // Only status 0 counts as success; any other status shows the request's error message.
        if (resp != null && resp.Status == 0)
        {
            //keep a copy of the key so we can use it later
            WebSessionDirectory.Instance.State.LicenseKey = licenseKey;
            userRegisterView.HideWindow();
        }
        else if (resp != null)
        {
            userRegisterView.SetErrorMessage(reg.ErrorMessage);
        }
        else
        {
            userRegisterView.SetErrorMessage("CAWebService.RegisterKey(): Unexpected error parsing response.");
        }
    }
}
