/*
 * Slides the login panel in and out with a TweenPosition and tracks whether it is shown. It
 * exposes the username and password input values and an error label for the controllers. Two
 * inspector flags let the window be opened or closed by hand in the editor.
 */
using UnityEngine;

public class UserLoginView : MonoBehaviour
{
    //For when we are testing this in the editor
    public bool TestShow;
    public bool TestHide;

    public UIInput UsernameLabel;
    public UIInput PasswordLabel;
    public UILabel ErrorLabel;

    /// <summary>
    /// Changes only when a TweenPosition is present; without one Show and Hide do nothing and the
    /// flag keeps its value.
    /// </summary>
    bool isCurrentlyShown = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each flag fires once and is reset, so ticking it in the inspector triggers a single show
        // or hide.
        if (TestShow)
        {
            ShowWindow();
            TestShow = false;
        }
        if (TestHide)
        {
            HideWindow();
            TestHide = false;
        }
    }

    /// <summary>
    /// Ignored while already shown. Otherwise it clears the inputs and tweens from the current
    /// position, so a window interrupted mid-slide turns around from where it is.
    /// </summary>
    public void ShowWindow()
    {
        if (isCurrentlyShown == true)
        {
            return;
        }    

        ClearFields();

        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.from = transform.localPosition;
            tp.to = new Vector3(-222, -145, 0);
            tp.PlayForward();
            isCurrentlyShown = true;           
        }        
    }

    public void HideWindow()
    {   
        if (isCurrentlyShown == false)
        {
            return;
        }     

        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.from = transform.localPosition;
            // The hidden target is 260 units above the shown target at y -145.
            tp.to = new Vector3(-222, 115, 0);
            tp.PlayForward();
            isCurrentlyShown = false;
        }
    }

    public bool IsShown()
    {
        return isCurrentlyShown;
    }

    /// <summary>
    /// Returns an empty string rather than null when the input is not assigned; GetPassword does
    /// the same.
    /// </summary>
    public string GetUsername()
    {
        if (UsernameLabel != null)
        {
            return UsernameLabel.value;
        }

        return string.Empty;
    }

    public string GetPassword()
    {
        if (PasswordLabel != null)
        {
            return PasswordLabel.value;
        }

        return string.Empty;
    }

    public void SetErrorMessage(string errorMessage)
    {
        if (ErrorLabel != null)
        {
            ErrorLabel.text = errorMessage;
        }
    }

    /// <summary>
    /// Unlike the getters this has no null checks, so all three fields must be assigned before
    /// ShowWindow is used.
    /// </summary>
    public void ClearFields()
    {
        UsernameLabel.value = string.Empty;
        PasswordLabel.value = string.Empty;
        ErrorLabel.text = string.Empty;
    }
}
