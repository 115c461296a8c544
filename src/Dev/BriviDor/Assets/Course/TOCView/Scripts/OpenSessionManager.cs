/*
 * Chooses between a local browser panel and a web browser panel for opening sessions, replacing
 * the child panel when the local or web toggle notification arrives with true. The local and web
 * flags record which choices are offered and are read by the tab state component. The static
 * lastPicked remembers the last choice across instances.
 */
using UnityEngine;
using PelteTo;

public class OpenSessionManager : MonoBehaviour
{
	public enum CurrentContent
	{
		none,
		web,
		local,
	}
	
	public GameObject localBrowserPreface;
	public GameObject webBrowserPrefab;
	
	public Transform subContentContainer;
	
	public bool local = true;
	public bool web = true;
	
	
	public static CurrentContent lastPicked = CurrentContent.none;
	
	CurrentContent currContent;
	
	void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "LocalDirToggled");
		NotificationCenter.DefaultCenter().AddObserver(this, "WebDirToggled");
	
		// iOS offers only the web browser. Other platforms always offer local, and offer web only
		// when CanAccessSim passes; in that case lastPicked picks the panel, defaulting to local.
		if (ApplicationVariables.use.osPlatform == ApplicationVariables.OSPlatform.iOS)
		{
			web = true;
			local = false;
			ShowContent(CurrentContent.web);
		}
		else
		{
			local = true;
			if (CanAccessSim())
			{
				web = true;
				if (lastPicked == CurrentContent.web)
				{
					ShowContent(CurrentContent.web);
				}
				else
				{
					ShowContent(CurrentContent.local);
				}
			}
			else
			{
				web = false;
				ShowContent(CurrentContent.local);
			}
		}
		
		// Records the panel actually shown, so a first visit on a desktop platform stores local.
		lastPicked = currContent;
	}
	
	bool CanAccessSim()
	{
		return true;
	}
	
	void LocalDirToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;      
		}
		
		lastPicked = CurrentContent.local;
		
		ShowContent(CurrentContent.local);
	}
	
	void WebDirToggled(Notification n)
	{
		bool b = (bool)n.data;
		
		if (!b)
		{
			return;
		}
		
		lastPicked = CurrentContent.web;
		
		ShowContent(CurrentContent.web);
	}
	
	/// <summary>
	/// Skips a repeated choice or one without a prefab, sends Sobuku to the current children, then
	/// adds the new prefab. Because none maps to a null prefab, it is never shown.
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
			child.SendMessage("Sobuku", SendMessageOptions.DontRequireReceiver);
		}
		
		NGUITools.AddChild(gameObject, prefab);
	}
	
	GameObject GetPrefabForContent(CurrentContent content)
	{
		GameObject prefab;
		
		switch (content)
		{
			case CurrentContent.local:
				prefab = localBrowserPreface;
				break;
			case CurrentContent.web:
				prefab = webBrowserPrefab;
				break;
			default:
				prefab = null;
				break;
		}
		
		
		return prefab;
	}
}
