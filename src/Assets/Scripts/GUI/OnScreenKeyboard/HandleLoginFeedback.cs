/*
 * Shows login status on the UILabel of the same GameObject. It clears the label when a login
 * attempt starts or the login view is shown, turns it green on success, and turns it red with a
 * message chosen from the integer status on failure.
 */
using UnityEngine;

public class HandleLoginFeedback : MonoBehaviour 
{
    UILabel myLabel;

	void Start () 
    {
        myLabel = GetComponent<UILabel>();
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginFailed");
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
        NotificationCenter.DefaultCenter().AddObserver(this, "TryLoginUser");
        NotificationCenter.DefaultCenter().AddObserver(this, "ShowLogin");
    }

    void OnDestroy() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginFailed");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginIsSeccessful");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "TryLoginUser");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ShowLogin");
    }
	
	void TryLoginUser () 
    {
        myLabel.text = string.Empty;
    }

    void ShowLogin () 
    {
        myLabel.text = string.Empty;
    }
	
    void LoginIsSeccessful() {
        myLabel.color = Color.green;
        myLabel.text = "Success!";
    }

	/// <summary>
	/// n.data must be a boxed int; the cast fails for any other payload.
	/// </summary>
	void LoginFailed (Notification n) 
    {
        int status = (int)n.data;

        myLabel.color = Color.red;
        myLabel.text = ResponseStatusToString(status);
	}

    /// <summary>
    /// Codes 32, 2, -1 and 8 each get their own message; any other value, e.g. 5, keeps the default
    /// text.
    /// </summary>
    string ResponseStatusToString(int errorCode) {
        string result = "Unable to Authenticate user. Please check the log";

        if(errorCode == 32) {
            result = "This email has not been validated. Please check your email for instructions.";
        }else if(errorCode == 2) {
            result = "Invalid user name or password.";
        }else if(errorCode == -1) {
            result = "An unhandled exception has occured. Please check the log";
        }else if(errorCode == 8) {
            result = "Unable to create AWS Federated User";
        }

        return result;
    }
}
