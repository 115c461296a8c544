/*
 * Gives feedback for a password-reset button. A click subscribes to the success and failure
 * notifications, posts "ClickResetPassword" with the email text, disables the button and shows
 * progress. Either result shows a message, unsubscribes both, and after 3 s ResetLabel re-enables
 * the button with its original text.
 */
using UnityEngine;

using I2.Loc;

public class ResetPassword_Feedback : MonoBehaviour 
{
    public UILabel emailLabel;

    UIButton myButton;
    UILabel myLabel;
    
    string origText;

    void Start()
    {
        myButton = GetComponent<UIButton>();
        myLabel = GetComponent<UILabel>();
        origText = myLabel.text;
    }
    
    void OnClick()
    {
        // Listeners are added per click, and StopListening removes them once a result arrives.
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResetPassword_Success");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResetPassword_Fail");



        NotificationCenter.DefaultCenter().PostNotification(this, "ClickResetPassword", emailLabel.text);

        myLabel.text = "Resetting password...";
        myButton.disabledColor = Color.green;
        myButton.isEnabled = false;
    }

    void ClickResetPassword_Success(Notification n)
    {
        myLabel.text = "Password has been reset. Check your email for instructions.";
        Invoke("ResetLabel", 3f);
        StopListening();
    }

    void ClickResetPassword_Fail(Notification n)
    {
        CAAuthError err = (CAAuthError)n.data;
        string errMessage = "An unhandled exception has occured";
        
        // Errors other than NoResponse and EmailNotRegistered show the generic message.
        if(err == CAAuthError.NoResponse)
        {
            errMessage = "The Web Service is unavailable";
        }
        else if(err == CAAuthError.EmailNotRegistered)
        {
            errMessage = "Email address was not found";
        }
        
        myLabel.text = errMessage;
        myButton.disabledColor = Color.red;
        myButton.UpdateColor(true);
        Invoke("ResetLabel", 3f);
        StopListening();
    }

    void StopListening()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResetPassword_Success");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResetPassword_Fail");
    }
    
    void ResetLabel()
    {
        // Restores the enabled state and original text; disabledColor keeps whatever value the
        // click or failure set.
        myButton.isEnabled = true;
        myLabel.text = origText;
    }
}
