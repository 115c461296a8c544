/*
 * Greets the signed-in user on this label with the localized "Hello" plus their email, once at
 * Start if already authenticated and again on each login-success notification.
 */
using UnityEngine;

using I2.Loc;

public class UserProfile_Title : MonoBehaviour 
{
    UILabel myLabel;

    void Start()
    {
        myLabel = GetComponent<UILabel>();

        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");

        if(PelteTo.User.use.userIsAuthenticated == true )
        {
            myLabel.text = ScriptLocalization_CS.Get("Hello") + " " + PelteTo.User.use.currentUser.Email;
        }
    }
    
    void LoginIsSeccessful()
    {
        myLabel.text = ScriptLocalization_CS.Get("Hello") + " " + PelteTo.User.use.currentUser.Email;
    }
}
