/*
 * Chooses the first focus panel at startup. With a valid hardware key, a session loaded from the
 * command line, or an authenticated user, it opens the home panel and shows the dock; otherwise it
 * moves the dock to its fourth icon.
 */
using UnityEngine;
using FocusPanelLogic;
using ObvoRa;
using PelteTo;

public class InitFocusMenu : MonoBehaviour {
    public GameObject HomePanel;
    public bool AutoStart = false;
    void Start () {
        if (AutoStart) {
            // Runs DoStart half a second after Start when AutoStart is set; otherwise DoStart must
            // be called from elsewhere.
            Invoke("DoStart", 0.5f);
        }
	}
    public void DoStart() {   

        // Session access depends only on the hardware key, not on authentication.
        User.use.userCanAccessSessions = LocalKeyController.use.HasValidHardwareKey();

        if (LocalKeyController.use.HasValidHardwareKey() || CommandLineArgsManager.loadingSessionAtStartup || User.use.userIsAuthenticated)
        {
            if (CommandLineArgsManager.loadingSessionAtStartup)
                FocusMenuManager.use.Init(true);
            else
                FocusMenuManager.use.Init(false);

            // Set before opening the panel because the transitions read this static direction.
            FocusMenuTransition.direction = FocusMenuTransition.FadeDirection.up;

            FocusMenuManager.use.NewFocusMenu(HomePanel, FocusMenuTransition.FadeDirection.up);

            NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", 1);

            DockManager.use.ResetDockIconNumber();
            DockManager.use.ShowDock();

            if (CommandLineArgsManager.loadingSessionAtStartup) {
                // When a session was loaded at startup, the menu is hidden 0.1 s later and an
                // automatic login is requested.
                Invoke("HideMenuAtStart", 0.1f);
            }

        }
        else
        {
            FocusMenuManager.use.Init(false);
            NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", 4);
            // The same index 4 is given through the notification, the static DockUnderline field
            // and the dock manager.
            DockUnderline.moveOnStart = 4;
            DockManager.use.ManuallySetDockIconNumber(4);
        }
	}

    void HideMenuAtStart () {
        Debug.Log("Hideing menu at start");
        FocusMenuManager.use.HideFocusPanel();
        NotificationCenter.DefaultCenter().PostNotification(this, "TryAutoLoginUser");
    }
}
