/*
 * When no user is authenticated at Start, opens the assigned login panel as a new focus menu that
 * fades to the left.
 */
using UnityEngine;

using FocusPanelLogic;

public class UserProfile_CheckLogin : MonoBehaviour 
{
    public GameObject defaultLoginPanel;

	void Start()
	{
        if(PelteTo.User.use.userIsAuthenticated == false)
        {
            FocusMenuManager.use.NewFocusMenu(defaultLoginPanel, FocusMenuTransition.FadeDirection.left);
        }
	}
}
