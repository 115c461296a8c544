/*
 * Checks the login form and signs the user in through an API service component, then sets up the
 * web session. SubmitClicked validates the input and calls AuthenticateUser2, which saves the
 * credentials and adds a service whose completion event lands in AuthenticateUser_OnComplete. On
 * success that handler stores user keys and user data and applies the remember-me choice. It then
 * converts the response into an AWSSession for WebSessionDirectory and hides the login window. The
 * Authenticate coroutine is a polling alternative built on the DrariVo request type.
 */
using UnityEngine;
using System.Collections;

using System.Text.RegularExpressions;
using VELLANEX.Security;
using LitJson;

public class UserLoginController : MonoBehaviour
{
    UserLoginView userLoginView;
    /// <summary>
    /// Kept between the request and its callback, because the completion handler only receives the
    /// response, yet it needs the credentials for the user model and the saved file.
    /// </summary>
    string lastEmail;
    string lastPassword;

    // Use this for initialization
    void Start()
    {
        userLoginView = GetComponent<UserLoginView>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Checks run in order and the first failure sets the message. With a password such as
    /// "abcdefg1" (8 characters, a digit, a letter, no whitespace) all checks pass; "12345678"
    /// fails because the regex lookahead also requires a letter (A–Z either case due to
    /// IgnoreCase).
    /// </summary>
    public void SubmitClicked(string username, string password)
    {
        Debug.Log(username);

        string invalidPasswordMessage = "Passwords must be at least 8 characters, have at least one digit, and have no spaces.";

        // The success path calls Initialize on this instance, so nothing is sent while it is
        // missing.
        if (WebSessionDirectory.Instance != null)
        {
            if (string.IsNullOrEmpty(username))
            {
                userLoginView.SetErrorMessage("Invalid Username.");
            }
            else if (string.IsNullOrEmpty(password) || password.Length < 8 || !Regex.IsMatch(password, "^(?=.*[0-9])(?=.*[a-z])(\\S+)$", RegexOptions.IgnoreCase))
            {
                userLoginView.SetErrorMessage(invalidPasswordMessage);
            }
            else
            {
                // Clears any earlier message before the request starts.
                userLoginView.SetErrorMessage(string.Empty);
                AuthenticateUser2(username, password);
            }
        }
        else
        {
            userLoginView.SetErrorMessage("Web Session Directory not available.");
        }
    }

    /// <summary>
    /// Starts the post as its own coroutine, then polls each frame until PostComplete, stopping
    /// early with the error text if ErrorWasThrown. A status of 0 initializes the session, any
    /// other status shows the request's error, and a null response means parsing failed.
    /// </summary>
    IEnumerator Authenticate(string username, string password)
    {
        DrariVo.AuthenticateUser auth = new DrariVo.AuthenticateUser(username, password);
        StartCoroutine(auth.Post());

        // Waits one frame before the first check, giving the started Post coroutine a frame to
        // run.
        yield return null;
        while (!auth.PostComplete)
        {
            if (auth.ErrorWasThrown)
            {
                userLoginView.SetErrorMessage(auth.ErrorMessage);
                yield break;
            }

            yield return null;
        }

        AWSSession resp = auth.GetResponse();
        if (resp != null && resp.Status == 0)
        {
            if (WebSessionDirectory.Instance.Initialize(resp))
            {
                userLoginView.HideWindow();
            }
            else
            {
                userLoginView.SetErrorMessage("CAWebService.AuthenticateUser(): Login succeeded, but initialize failed.");
            }
        }
        else if (resp != null)
        {
            userLoginView.SetErrorMessage(auth.ErrorMessage);
        }
        else
        {
            userLoginView.SetErrorMessage("CAWebService.AuthenticateUser(): Unexpected error parsing response.");
        }
    }

    /// <summary>
    /// Each login adds a new service component to this GameObject; the handler is attached before
    /// Init is called.
    /// </summary>
    void AuthenticateUser2(string email, string password)
    {
        lastEmail = email;
        lastPassword = password;
        APIService_AuthenticateUser2 service = gameObject.AddComponent<APIService_AuthenticateUser2>();
        service.OnComplete += AuthenticateUser_OnComplete;
        service.Init(email, password, true);
    }

    /// <summary>
    /// Runs when the service finishes; Status 0 means success, and any other value shows the
    /// service's message.
    /// </summary>
    void AuthenticateUser_OnComplete(APIData_AuthenticateUser2 response, APIService<APIData_AuthenticateUser2> sender)
    {
        if(response.Status == 0)
        {
            KeyModel.use.SubmitUserKeysDataFromAPI(response.UserKeys);
            UserModel.use.SetAuthorizedUser(response, lastEmail, lastPassword);
            // When remember-me is set, the credentials are written to the user data file;
            // otherwise the file is deleted and the flag cleared.
            if (PelteTo.User.use.rememberMe)
            {
                LSDModel.use.WriteUserDataFile(lastEmail, lastPassword);
                PelteTo.User.use.SetRememberMe();
            }
            else
            {
                LSDModel.use.DeleteUserDataFile();
                PelteTo.User.use.ClearRememberMe();
            }

            // JsonUtility writes the response out as JSON and LitJson reads it back as an
            // AWSSession, carrying over the fields whose names match.
            AWSSession resp = JsonMapper.ToObject<AWSSession>(JsonUtility.ToJson(response));

            if (WebSessionDirectory.Instance.Initialize(resp))
            {
                userLoginView.HideWindow();
            }
            else
            {
                userLoginView.SetErrorMessage("CAWebService.AuthenticateUser(): Login succeeded, but initialize failed.");
            }
        }
        else
        {
            userLoginView.SetErrorMessage(response.Message);
        }
        // Done on both outcomes, so every service component added by a login is detached and
        // destroyed after it reports.
        sender.OnComplete -= AuthenticateUser_OnComplete;
        Destroy(sender);
    }
}
