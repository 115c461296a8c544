/*
 * Routes application exit through an unsaved-changes check. RequestApplicationQuit opens the
 * unsaved flow when needed, and otherwise starts a coroutine. That coroutine posts
 * OnApplicationQuitNotification, marks the quit as internal, waits one frame and calls
 * Application.Quit. OnApplicationQuit reads that flag, letting an internal quit through while
 * cancelling an outside close that has unsaved work.
 */
using System.Collections;
using System.Collections.Generic;
using PelteTo;
using UnityEngine;

public class ApplicationQuitController : SpawnedSingleton {

	private static ApplicationQuitController _use;
	public static ApplicationQuitController use
	{
		get
		{
			// Unity's bool conversion treats a destroyed component as false, so a destroyed
			// instance also triggers Init. If rootGO is null, Init returns and use stays null.
			if(_use == false)
			{
				Init();
			}
			return _use;
		}
	}

	public static void Init()
	{
		if(_use == null)
		{
			if(rootGO == null)
			{
				return;
			}
			
			_use = FindObjectOfType(typeof(ApplicationQuitController)) as ApplicationQuitController;
			if(_use == null)
			{
				_use = rootGO.AddComponent<ApplicationQuitController>();
			}
		}
	}

	private bool quitTriggeredInternally;

	public void RequestApplicationQuit()
	{
		if (UnsavedController.use.ShowUnsavedMenu())
		{
			UnsavedController.use.ExitAppOnSave();
		}
		else
		{
			StartCoroutine(DoApplicationQuit());
		}
	}

	public void ForceApplicationQuit()
	{
		StartCoroutine(DoApplicationQuit());
	}

	IEnumerator DoApplicationQuit()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "OnApplicationQuitNotification");

		quitTriggeredInternally = true;
		
		// The one-frame wait lets observers of the notification run before Application.Quit.
		yield return null;

		Application.Quit();
	}
	
	void OnApplicationQuit()
	{		
		// This will always fire when running in editor even if application quit button isn't pressed - we don't need the extra checks
		if (Application.isEditor)
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "OnApplicationQuitNotification");
		}
		else if (!quitTriggeredInternally)
		{
			if (UnsavedController.use.ShowUnsavedMenu())
			{
				Application.CancelQuit();
				UnsavedController.use.ExitAppOnSave();
				FocusPanelLogic.FocusMenuManager.use.ShowFocusPanel();
			}
			else
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "OnApplicationQuitNotification");
				Application.Quit();
			}
		}
	}

}
