/*
 * Shows or hides the user profile panel by sliding it along local x and fading its UIWidget alpha.
 * The panel starts invisible and slides in on the login-success notification. On logout it resets
 * the shared user state, posts "ShowLogin" and slides out. The isShown flag stops the same
 * transition from running twice.
 */
using UnityEngine;

public class UserProfileContainerVisibility : MonoBehaviour 
{
    public UI_ToggleEvent keepMeLoggedInToggle;

    private bool isShown = false;
    private UIWidget myWidget;

    void Awake()
    {
        myWidget = GetComponent<UIWidget>();
        myWidget.alpha = 0f;
    }

    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
    }

    public void SetVisibleImmediate(bool isVisible)
    {
        if(isVisible == isShown)
            return;

        isShown = isVisible;
        // Sets alpha at once with no tween or position change; for example, true gives alpha 1
        // wherever the panel currently sits.
        float a = isShown ? 1f : 0f;
        myWidget.alpha = a;
    }
    
    public void ClickOnLogout()
    {
        PelteTo.User.use.currentUser = new CAUser();
        PelteTo.User.use.ClearRememberMe();
        PelteTo.User.use.userIsAuthenticated = false;
        NotificationCenter.DefaultCenter().PostNotification(this, "ShowLogin");
        MoveOut();
    }

    public void ClickOnRememberMe()
    {
        if( PelteTo.User.use.rememberMe )
        {
            PelteTo.User.use.ClearRememberMe();
        }else
        {
            PelteTo.User.use.SetRememberMe();
        }
    }
    
    void LoginIsSeccessful()
    {
        if(!isShown)
            MoveIn();
    }
    
    void MoveIn()
    {
        // Jumps to x 550 first, so the bounce toward 0 always starts from the right; the move
        // waits 0.5 s but the fade starts at once.
        transform.localPosition = new Vector3(550f, 0f, 0f);
        
        iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce, "delay", 0.5f));
        TweenAlpha.Begin(gameObject, 0.5f, 1f);
        
        isShown = true;
    }
    
    void MoveOut()
    {
        iTween.MoveTo(gameObject, iTween.Hash("x", 550, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
        TweenAlpha.Begin(gameObject, 0.5f, 0f);
        
        isShown = false;
    }
}
