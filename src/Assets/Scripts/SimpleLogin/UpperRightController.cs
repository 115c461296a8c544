/*
 * Drives three top-bar panels (user, settings and log) from the "ClickUser", "ClickSettings" and
 * "ClickLog" notifications. Each handler creates its panel from a prefab on the first click,
 * parents it to the GUI camera and caches the view component found in its children. After that it
 * hides the other panels' windows, so at most one panel is left open. Settings and log toggle
 * between shown and hidden; the user click only closes the login and register windows when either
 * is open. All state is the set of spawned instances and cached views, which stay null until their
 * panel is first clicked.
 */
using UnityEngine;

public class UpperRightController : MonoBehaviour 
{
    /// <summary>
    /// Parent for every spawned panel; must be assigned, or the first click on any panel throws
    /// when setting the parent.
    /// </summary>
    public GameObject GuiCamera;
    public GameObject UserPanelPrefab;
    /// <summary>
    /// Null until the first "ClickUser"; the handler creates the panel only while this is null, so
    /// it is spawned once and then reused.
    /// </summary>
    GameObject UserPanelInstance;
    public GameObject SettingsPanelPrefab;
    GameObject SettingsPanelInstance;
    /// <summary>
    /// Filled in only when the settings panel is spawned, so the other handlers null-check it
    /// before hiding.
    /// </summary>
    SettingsView settingsView;
    public GameObject LogPanelPrefab;
    GameObject LogPanelInstance;
    LogView logView;
    UserLoginView userLoginView;
    UserRegisterView userRegisterView;
    FolderManagerView folderManagerView;

    /// <summary>
    /// The observer names match the handler methods below, so renaming either side breaks the link.
    /// </summary>
    void Awake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickUser");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickSettings");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickLog");

        folderManagerView = FindObjectOfType(typeof(FolderManagerView)) as FolderManagerView;

    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Spawns the user panel if needed, closes log and settings, then closes login and register
    /// together when either is shown.
    /// </summary>
    void ClickUser(Notification n)
    {
        if (UserPanelInstance == null)
        {
            UserPanelInstance = Instantiate(UserPanelPrefab) as GameObject;
            // Setting the parent keeps the world transform, which changes local scale, so the
            // scale is reset to one afterwards so the panel keeps its prefab size under the
            // camera.
            UserPanelInstance.transform.parent = GuiCamera.transform;
            UserPanelInstance.transform.localScale = Vector3.one;
            userLoginView = UserPanelInstance.GetComponentInChildren<UserLoginView>();
            userRegisterView = UserPanelInstance.GetComponentInChildren<UserRegisterView>();
        }

        if (logView != null)
        {
            logView.HideWindow();
        }

        if (settingsView != null)
        {
            settingsView.HideWindow();
        }

        // Both views are hidden together, because the user panel holds login and register in the
        // same prefab.
        if (userLoginView.IsShown() || userRegisterView.IsShown())
        {
            userLoginView.HideWindow();
            userRegisterView.HideWindow();
        }       
        else
        {
            
        }
    }

    /// <summary>
    /// Same pattern as ClickUser, but the last step toggles: a click while settings are shown hides
    /// them, and a click while hidden shows them.
    /// </summary>
    void ClickSettings(Notification n)
    {
        if (SettingsPanelInstance == null)
        {
            SettingsPanelInstance = Instantiate(SettingsPanelPrefab) as GameObject;
            SettingsPanelInstance.transform.parent = GuiCamera.transform;
            SettingsPanelInstance.transform.localScale = Vector3.one;
            settingsView = SettingsPanelInstance.GetComponentInChildren<SettingsView>();
        }

        // Login and register are null until the user panel has been spawned once, hence the
        // checks.
        if (userLoginView != null)
        {
            userLoginView.HideWindow();
        }

        if (userRegisterView != null)
        {
            userRegisterView.HideWindow();
        }

        if (logView != null)
        {
            logView.HideWindow();
        }

        if (settingsView.IsShown())
        {
            settingsView.HideWindow();
        }
        else
        {
            settingsView.ShowWindow();
        }            
    }

    /// <summary>
    /// Mirrors ClickSettings for the log panel: spawn once, hide the others, then toggle the log
    /// window.
    /// </summary>
    void ClickLog(Notification n)
    {
        if (LogPanelInstance == null)
        {
            LogPanelInstance = Instantiate(LogPanelPrefab) as GameObject;
            LogPanelInstance.transform.parent = GuiCamera.transform;
            LogPanelInstance.transform.localScale = Vector3.one;
            logView = LogPanelInstance.GetComponentInChildren<LogView>();
        }

        if (userLoginView != null)
        {
            userLoginView.HideWindow();
        }

        if (userRegisterView != null)
        {
            userRegisterView.HideWindow();
        }

        if (settingsView != null)
        {
            settingsView.HideWindow();
        }

        if (logView.IsShown())
        {
            logView.HideWindow();
        }
        else
        {
            logView.ShowWindow();
        }
    }
}
