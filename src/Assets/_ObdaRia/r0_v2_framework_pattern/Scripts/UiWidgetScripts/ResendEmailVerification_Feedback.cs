/*
 * Drives a resend-verification button and the label on the same object through requests posted on
 * the NotificationCenter. A "LoginFailed" notification enables the button only when its error is
 * EmailNotVerified. A click subscribes to three result notifications, posts the email text and
 * disables the button; whichever result arrives shows a message, schedules ResetLabel after 3 s,
 * and unsubscribes all three.
 */
using UnityEngine;

using I2.Loc;

public class ResendEmailVerification_Feedback : MonoBehaviour 
{
    public UILabel emailLabel;

    UIButton myButton;
    UILabel myLabel;

    Color disabledColor;
    string origText;

    void Start()
    {
        myButton = GetComponent<UIButton>();
        myLabel = GetComponent<UILabel>();
        // The starting text and disabled colour are saved so ResetLabel can restore them after
        // green or red feedback.
        origText = myLabel.text;

        disabledColor = myButton.disabledColor;

        NotificationCenter.DefaultCenter().AddObserver(this, "LoginFailed");
    }
    
    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginFailed");
    }
    
    void LoginFailed(Notification n)
    {
        LoginErrorType errType = (LoginErrorType)n.data;

        if(errType == LoginErrorType.EmailNotVerified)
        {
            myButton.isEnabled = true;
        }else
        {
            myButton.isEnabled = false;
        }
    }
    
    void OnClick()
    {
        // Result listeners are added per click and removed by StopListening, so results are
        // handled only while a request is pending.
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Success");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Fail");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickResendEmailVerification_Fail_Message");

        NotificationCenter.DefaultCenter().PostNotification(this, "ClickResendEmailVerification", emailLabel.text);

        myLabel.text = "Sending email...";
        // A green disabledColor makes the disabled button show the in-progress state.
        myButton.disabledColor = Color.green;
        myButton.isEnabled = false;
    }

    void ClickResendEmailVerification_Success(Notification n)
    {
        myLabel.text = "Email sent! Make sure to check your spam folder.";
        Invoke("ResetLabel", 3f);
        StopListening();
    }

    void ClickResendEmailVerification_Fail(Notification n)
    {
        CAAuthError err = (CAAuthError)n.data;
        string errMessage = "An unhandled exception has occured";

        // Only NoResponse and EmailNotRegistered get specific text; any other error keeps the
        // generic message.
        if(err == CAAuthError.NoResponse)
        {
            errMessage = "The AWS Service is unavailable";
        }
        else if(err == CAAuthError.EmailNotRegistered)
        {
            errMessage = "Email address has not been registered";
        }
        
        myLabel.text = errMessage;
        myButton.disabledColor = Color.red;
        // UpdateColor(true) applies the red at once instead of tweening to it.
        myButton.UpdateColor(true);
        Invoke("ResetLabel", 3f);
        StopListening();
    }

    void ClickResendEmailVerification_Fail_Message(Notification n)
    {
        string msg = (string)n.data;
        string errMessage = "An unhandled exception has occured";
        
        // A message that is empty or only whitespace falls back to the generic text.
        if(msg.Trim().Length > 0)
        {
            errMessage = msg;
        }
        
        myLabel.text = errMessage;
        myButton.disabledColor = Color.red;
        myButton.UpdateColor(true);
        Invoke("ResetLabel", 3f);
        StopListening();
    }
    
    void StopListening()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Success");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Fail");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickResendEmailVerification_Fail_Message");
    }
    
    void ResetLabel()
    {
        // The button is not re-enabled here; it stays disabled until a later LoginFailed carrying
        // EmailNotVerified.
        myButton.disabledColor = disabledColor;
        myButton.UpdateColor(true);
        myLabel.text = origText;
    }
}
