/*
 * Picks which content prefab, login or profile, lives under this object: Start chooses by the
 * shared authentication flag, then the login-success and logout notifications switch it.
 * ShowContent is the single path for every switch. It skips repeats, sends "Sobuku" to each
 * current child and adds a fresh prefab instance as a new child. The enum field remembers what is
 * shown, so the same prefab is not added twice in a row.
 */
using UnityEngine;

using FocusPanelLogic;

public class SetInitialPanel : MonoBehaviour 
{
    private enum CurrentContent
    {
        login,
        profile,
        none
    }

    public GameObject loginPrefab;
    public GameObject profilePrefab;

    /// <summary>
    /// Starts as none, so the first ShowContent call from Start always passes the repeat check.
    /// </summary>
    private CurrentContent currentContent = CurrentContent.none;

    void Start()
    {        
        if(PelteTo.User.use.userIsAuthenticated == true)
        {
            ShowContent(CurrentContent.profile);
        }else
        {
            ShowContent(CurrentContent.login);
        }

        NotificationCenter.DefaultCenter().AddObserver(this, "LoginIsSeccessful");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickLogout");
    }

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "LoginIsSeccessful");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickLogout");
    }

    void LoginIsSeccessful()
    {
        ShowContent(CurrentContent.profile);
    }

    void ClickLogout()
    {
        ShowContent(CurrentContent.login);
    }

    void ShowContent(CurrentContent content)
    {
        if(currentContent == content)
            return;

        GameObject prefab = GetPrefabForContent(content);

        // A missing prefab leaves currentContent unchanged, so a later call with the same content
        // tries again.
        if(prefab == null)
            return;

        currentContent = content;

        foreach(Transform trans in this.transform)
        {
            trans.SendMessage("Sobuku", SendMessageOptions.DontRequireReceiver);
        }

        NGUITools.AddChild(this.gameObject, prefab);
    }

    GameObject GetPrefabForContent(CurrentContent content)
    {
        GameObject gm;

        switch (content)
        {
        case CurrentContent.login:
            gm = loginPrefab;
            break;
        case CurrentContent.profile:
            gm = profilePrefab;
            break;
        default:
            gm = loginPrefab;
            break;
        }

        return gm;
    }
}
