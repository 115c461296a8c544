using UnityEngine;

/// <summary>
/// The log out button works together to clear authentication info 
/// from the Player Setting data. As long as the user stay at the
/// same computer after clicked the log out button, this info will
/// persists and should reauthenticate the user automatically
/// upon programe restart. If the user does not want to stay logged
/// in, this is the place they should come.
/// </summary>
public class RemeberMeButton : MonoBehaviour 
{
    UI_ToggleEvent myToggle;

	void Start()
    {
        myToggle = GetComponent<UI_ToggleEvent>();
        myToggle.ForceToggle_Quiet( PelteTo.User.use.rememberMe );
        myToggle.OnToggle += OnToggle;
	}

    void ClickLogout()
    {
        PelteTo.User.use.ClearRememberMe();
    }

    void OnToggle(bool isToggle)
    {
        if(isToggle)
        {
            PelteTo.User.use.SetRememberMe();
        }else
        {
            PelteTo.User.use.ClearRememberMe();
        }
    }
}
