/*
 * A lazily spawned singleton that handles account registration and resending of verification
 * email. It registers two observers in Start: "ClickRegisterUser" passes a CAUser and
 * "ClickResendEmailVerification" passes an email string. Results go back out only as
 * notifications, which carry the server status or -1 when no status could be read. Registration
 * through the click goes through an API service component. The Register coroutine is a separate
 * key-based path that uses either an override key or the build's trial key.
 */
using System.Collections;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;

public class RegistrationController : SpawnedSingleton
{

    /// <summary>
    /// Backing field for the singleton; null until Init or the first use access.
    /// </summary>
    private static RegistrationController _use;

    public string optionalOverrideUserKey = string.Empty;

    /// <summary>
    /// Unity's bool conversion treats a destroyed component as false, so the accessor adds a fresh
    /// one after the old one is destroyed.
    /// </summary>
    public static RegistrationController use
    {
        get
        {
            if (!_use)
                Init();

            return _use;
        }
    }

    public static void Init()
    {
        if (_use != null)
            return;
        // Adds the component to the shared root object provided by the base class, rather than
        // creating a new GameObject.
        _use = rootGO.AddComponent<RegistrationController>();
    }

    /// <summary>
    /// Alpha builds use the alpha trial key; every other release status uses the regular one.
    /// </summary>
    private string trialKey
    {
        get
        {
            if (Version.use.version.releaseStatus == Version.ReleaseStatus.Alpha)
                return ProductManager.use.trialKey_Alpha;
            return ProductManager.use.trialKey;
        }
    }

    public void DoInit()
    {
        Init();
    }

    /// <summary>
    /// Paired with OnDestroy, which removes the same two observers.
    /// </summary>
    void Start()
    {
        //Watch for user clicks
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickRegisterUser");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification");
    }

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickRegisterUser");       
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification");
    }

    void ClickResendEmailVerification(Notification n)
    {
        // The payload must be a string; any other type makes the cast throw.
        string email = (string)n.data;
        StartCoroutine(DoResendEmailVerification(email));
    }

    void ClickRegisterUser(Notification n)
    {   
        // The payload must be a CAUser, or the cast throws.
        CAUser userToRegister = (CAUser)n.data;
        RegisterAccount(userToRegister);
    }

    /// <summary>
    /// Polls the request each frame. An error during the post sends "_Fail_Message" with the error
    /// text, status 0 sends "_Success", another status sends "_Fail" with that status, and a null
    /// response sends "_Fail" with -1.
    /// </summary>
    IEnumerator DoResendEmailVerification(string email)
    {
        DrariVo.ResendEmailVerification resendEmail = new DrariVo.ResendEmailVerification(email);
        StartCoroutine(resendEmail.Post());

        yield return null;
        while (!resendEmail.PostComplete)
        {
            if (resendEmail.ErrorWasThrown)
            { 
                NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail_Message", resendEmail.ErrorMessage);
                Debug.LogWarning("Resend Email Verification fail: " + resendEmail.ErrorMessage);
                yield break;
            }
            yield return null;
        }

        EvroNoBase resp = resendEmail.GetResponse();
        if (resp != null && resp.Status == 0)
        {
            //Success
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Success");
            Debug.Log("Resent Email Verification to + " + email);
        }
        else if (resp != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail", resp.Status);
            Debug.LogWarning("Resend Email Verification fail: " + resendEmail.ErrorMessage);
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification_Fail", -1);
            Debug.LogWarning("Resend Email Verification fail: Unexpected error parsing response");
        }
    }

    /// <summary>
    /// The email serves as both username and email. A non-empty override key replaces the trial
    /// key, and zero seats are consumed.
    /// </summary>
    IEnumerator Register(CAUser userToTry)
    {        
        string username = userToTry.Email;
        string password = userToTry.Password;
        //Use an override key if we have one, otherwise the trial key
        string keyToUseAtRegistration = string.Empty;
        if (optionalOverrideUserKey.Length > 0)
        {
            keyToUseAtRegistration = optionalOverrideUserKey;
        }
        else
        {
            keyToUseAtRegistration = trialKey;
        }

        DrariVo.RegisterKey registerKey = new DrariVo.RegisterKey(PathManager.use.awsServiceURL, keyToUseAtRegistration, username, password, username,0);
        StartCoroutine(registerKey.Post());

        yield return null;
        while (!registerKey.PostComplete)
        {
            if (registerKey.ErrorWasThrown)
            {
                // -1 marks failures that never produced a server status, as in the null-response
                // branch below.
                NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationFailed", -1);
                Debug.LogWarning("Registration failed: " + registerKey.ErrorMessage);
                yield break;
            }

            yield return null;
        }

        EvroNoBase resp = registerKey.GetResponse();
        if (resp != null && resp.Status == 0)
        {
            //Successfully registered as a user
            NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationIsSeccessful");
            Debug.Log("Resgistered as as " + username);

            //Optional override code registered as well.
            if (optionalOverrideUserKey.Length > 0)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "SubmitKeyCodeSuccess", optionalOverrideUserKey);
            }
        }
        else if (resp != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationFailed", resp.Status);
            Debug.LogWarning("Registration failed: " + registerKey.ErrorMessage);
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationFailed", -1);
            Debug.LogWarning("RegistrationFailed: Unexpected error parsing response");
        }
    }

    /// <summary>
    /// Sends only email and password; the three other arguments are passed as empty strings.
    /// </summary>
    private void RegisterAccount(CAUser userToTry)
    {
        string email = userToTry.Email;
        string password = userToTry.Password;
        APIService_RegisterAccount service = gameObject.AddComponent<APIService_RegisterAccount>();
        service.OnComplete += RegisterUser_OnComplete;
        service.Init(email, password, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Status 0 posts "RegistrationIsSeccessful"; any other status posts "RegistrationFailed" with
    /// that status.
    /// </summary>
    private void RegisterUser_OnComplete(APIData_RegisterAccount response, APIService<APIData_RegisterAccount> sender)
    {
        if (response.Status == 0)
        {
            //Successfully registered as a user
            NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationIsSeccessful");
            Debug.Log("ResgisterAccount success");
        }
        else 
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "RegistrationFailed", response.Status);
            Debug.LogWarning("Registration failed: " + response.Message);
        }
        sender.OnComplete -= RegisterUser_OnComplete;
        // Object here is UnityEngine.Object; the service component is removed on both outcomes
        // after unsubscribing.
        Object.Destroy(sender);
    }
}
