/*
 * Shows one content panel at a time under this object, switching when a tab's toggle notification
 * arrives with true. A switch sends Sobuku to every current child and instantiates the new panel's
 * prefab as a child. On destroy, the panel on screen is saved in a static field. The next instance
 * reopens it half a second after it starts, so a scene reload, such as the one ManageSettings
 * triggers, returns to the same panel.
 */
using UnityEngine;
using System.Collections;

public class ManageTOCContent : MonoBehaviour
{
	/// <summary>
	/// Panel identifiers; none stands for the intro panel.
	/// </summary>
	enum CurrentContent
	{
		none,
		newSession,
		openSession,
		settings,
		user,
    needLogin
	}
	
	public GameObject introPrefab;
	public GameObject newSessionPrefab;
	public GameObject openSessionPrefab;
	public GameObject settingsPrefab;
	public GameObject userPrefab;
  public GameObject needLoginPrefab;

	CurrentContent currContent;
	
	/// <summary>
	/// Static, so it outlives this component across scene loads; it starts as none, which gives the
	/// intro panel on first load.
	/// </summary>
	static CurrentContent previousContent = CurrentContent.none;
	
	IEnumerator Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "NewSessionToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "SettingsToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "IntroToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "UserToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "OpenSessionToggled");

		// The first panel appears only after this half-second delay, while the subscriptions above
		// are already active.
		yield return new WaitForSeconds(.5f);
		
		GameObject prefab = GetPrefabForContent(previousContent);
		
		// Set directly rather than through ShowContent, so the restored panel is added even when
		// it equals the initial none value.
		currContent = previousContent;
		
		NGUITools.AddChild(gameObject, prefab);
	}
	
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "NewSessionToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "SettingsToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "IntroToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "UserToggled");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "OpenSessionToggled");
		
		previousContent = currContent;
	}

	void IntroToggled(Notification n)
	{
		// Toggle notifications carry the toggle's new state. False, sent when a tab is switched
		// off, is ignored, so only the newly selected tab acts.
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;			
		}
		
		ShowContent(CurrentContent.none);
	}
	
	void NewSessionToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;			
		}

    // The login-required panel is shown only when the application is not authorized for standalone
    // use and CanAccessSim also fails.
    if (!ObvoRa.AuthorizeApplication.use.isAuthorizedForStandalone && !CanAccessSim())
    {
      ShowContent(CurrentContent.needLogin);
    }
    else
    {
		  ShowContent(CurrentContent.newSession);
    }
	}

	bool CanAccessSim()
	{
		return true;
	}
	
	void OpenSessionToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;
		}

    if (!ObvoRa.AuthorizeApplication.use.isAuthorizedForStandalone && !CanAccessSim())
    {
      ShowContent(CurrentContent.needLogin);
    }
    else
    {
		  ShowContent(CurrentContent.openSession);
    }
	}
	
	void SettingsToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;
		}
		
		ShowContent(CurrentContent.settings);
	}
	
	void UserToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;
		}
		ShowContent(CurrentContent.user);
	}
	
	
	/// <summary>
	/// Does nothing when the requested panel is already current or has no prefab assigned.
	/// Otherwise it records the new panel first, then notifies existing children and adds the new
	/// one. Example: pressing Settings twice adds the settings panel once.
	/// </summary>
	void ShowContent(CurrentContent content)
	{
		if (currContent == content)
		{
			return;
		}
		
		GameObject prefab = GetPrefabForContent(content);
		if (prefab == null)
		{
			return;
		}
		
		currContent = content;
		
		foreach (Transform child in transform)
		{
			// DontRequireReceiver lets children without a Sobuku method be skipped without an
			// error; removing or hiding the old panel is left to that method.
			child.SendMessage("Sobuku", SendMessageOptions.DontRequireReceiver);
		}

		NGUITools.AddChild(gameObject, prefab);
	}
	
	/// <summary>
	/// Maps each panel to its prefab field; none and any unlisted value fall back to the intro
	/// prefab.
	/// </summary>
	GameObject GetPrefabForContent(CurrentContent content)
	{
		GameObject prefab;
		
		switch (content)
		{
			case CurrentContent.none:
				prefab = introPrefab;
				break;
      case CurrentContent.needLogin:
        prefab = needLoginPrefab;
        break;
			case CurrentContent.newSession:
				prefab = newSessionPrefab;
				break;
			case CurrentContent.openSession:
				prefab = openSessionPrefab;
				break;
			case CurrentContent.settings:
				prefab = settingsPrefab;
				break;
			case CurrentContent.user:
				prefab = userPrefab;
				break;
			default:
				prefab = introPrefab;
				break;
		}
		
		return prefab;
	}
}
