/*
 * Singleton that tracks whether the session has unsaved changes and defers one action until the
 * user saves or discards. Edit notifications set the flag, and loading a list or slides clears it.
 * A caller queues an action with one of the On Save methods and then calls ShowUnsavedMenu. A
 * local save or "continue without save" then runs the queued action, while cancel drops every
 * queued action.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class UnsavedController : SpawnedSingleton
{
	private static UnsavedController _use;
	/// <summary>
	/// Uses Unity's object truth test, so a destroyed instance counts as missing. It can still
	/// return null when no root object exists.
	/// </summary>
	public static UnsavedController use
	{
		get
		{
			if(!_use)
			{
				Init();
			}
			return _use;
		}
	}
	
	/// <summary>
	/// Reuses an instance already in the scene before adding a new one to the root object.
	/// </summary>
	public static void Init()
	{
		if(_use == null)
		{
			if(SpawnedSingleton.rootGO == null)
			{
				return;
			}
			_use = Object.FindObjectOfType(typeof(UnsavedController)) as UnsavedController;

			if(_use == null)
			{
				_use = SpawnedSingleton.rootGO.AddComponent<UnsavedController>();
			}
		}
	}

	public bool UnsavedChangesExist;

	public GameObject UnsavedChangesWindow;

	/// <summary>
	/// Each Wait flag pairs with the payload field after it, which its handler reads.
	/// </summary>
	bool WaitCSNewSession;
	CSData_ManifestItem dataToLoad;

	bool WaitCANewSession;
	List<string> selectedIDs;

	bool WaitCANewGroup;
	string groupSession;

	bool WaitOpenSession;
	string pathToFile;

	bool WaitExit;

	public void StartNewCSSessionOnSave(CSData_ManifestItem data)
	{
		dataToLoad = data;
		WaitCSNewSession = true;
	}

	public void StartNewCASessionOnSave(List<string> IDs)
	{
		// Copies the list so later changes by the caller do not alter the queued selection.
		selectedIDs = new List<string>(IDs);
		WaitCANewSession = true;
	}

	public void StartnewCAGroupOnSave(string session)
	{
		WaitCANewGroup = true;
		groupSession = session;
	}

	public void StartOpenSessionOnSave(string path)
	{
		WaitOpenSession = true;
		pathToFile = path;
	}

	public void ExitAppOnSave()
	{
		WaitExit = true;
	}

	/// <summary>
	/// True means the window was shown and the queued action waits for a choice. False means there
	/// is nothing to save, and any queued flag stays set.
	/// </summary>
	public bool ShowUnsavedMenu()
	{
		if(UnsavedChangesExist)
		{
			FocusPanelLogic.FocusMenuManager.use.NewFocusMenu(UnsavedChangesWindow, FocusMenuTransition.FadeDirection.up);
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Each notification observed here has a handler method of the same name below.
	/// </summary>
	void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnMakeNewSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "CurrentStateAppliedToSlide");

		NotificationCenter.DefaultCenter().AddObserver(this, "NewSessionTitleSubmitted");
		NotificationCenter.DefaultCenter().AddObserver(this, "NewSessionDescriptionSubmitted");

		NotificationCenter.DefaultCenter().AddObserver(this, "RemoveSlide");

		NotificationCenter.DefaultCenter().AddObserver(this, "EditGroupList_RemoveTagToGOs");
		NotificationCenter.DefaultCenter().AddObserver(this, "EditGroupList_AddTagToGOs");
		NotificationCenter.DefaultCenter().AddObserver(this, "EditGroupList_MakeNewGroup");

		NotificationCenter.DefaultCenter().AddObserver(this, "NewUndoAdded_Tags_Undo");
		NotificationCenter.DefaultCenter().AddObserver(this, "NewUndoActionAdded");


		NotificationCenter.DefaultCenter().AddObserver(this, "SlideTitleModified");
		NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideDescriptionUpdate");
		NotificationCenter.DefaultCenter().AddObserver(this, "SlideUrlModified");

		NotificationCenter.DefaultCenter().AddObserver(this, "CalloutTextChange");

		NotificationCenter.DefaultCenter().AddObserver(this, "CSListItemClicked");
		NotificationCenter.DefaultCenter().AddObserver(this, "SetSlideList");


		NotificationCenter.DefaultCenter().AddObserver(this, "SessionSaved_Local");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickContinueWithoutSave");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickUnsavedChangesCancel");
	}

	void ClickOnMakeNewSlide()
	{
		Debug.Log("---------> Unsaved SET: ClickOnMakeNewSlide");
		UnsavedChangesExist = true;
	}

	void CurrentStateAppliedToSlide()
	{
		Debug.Log("---------> Unsaved SET: CurrentStateAppliedToSlide");
		UnsavedChangesExist = true;
	}

	void NewSessionTitleSubmitted()
	{
		Debug.Log("---------> Unsaved SET: New Title");
		UnsavedChangesExist = true;
	}

	void NewSessionDescriptionSubmitted()
	{
		Debug.Log("---------> Unsaved SET: New Description");
		UnsavedChangesExist = true;
	}

	void RemoveSlide()
	{
		Debug.Log("---------> Unsaved SET: delete slide");
		UnsavedChangesExist = true;
	}

	void EditGroupList_RemoveTagToGOs()
	{
		Debug.Log("---------> Unsaved SET: remove tag");
		UnsavedChangesExist = true;
	}
	
	void EditGroupList_AddTagToGOs()
	{
		Debug.Log("---------> Unsaved SET: add tag");
		UnsavedChangesExist = true;
	}

	void EditGroupList_MakeNewGroup()
	{
		Debug.Log("---------> Unsaved SET: make new group");
		UnsavedChangesExist = true;
	}

	void NewUndoAdded_Tags_Undo()
	{
		Debug.Log("---------> Unsaved SET: new tags undo");
		UnsavedChangesExist = true;
	}

	/// <summary>
	/// Undo actions count as changes only outside viewer mode.
	/// </summary>
	void NewUndoActionAdded()
	{
		if(!ViewerEditorController.use.isInViewerMode)
		{
			Debug.Log("---------> Unsaved SET: new undo while authoring");
			UnsavedChangesExist = true;
		}
	}

	void SlideTitleModified()
	{
		Debug.Log("---------> Unsaved SET: slide title modified");
		UnsavedChangesExist = true;
	}

	void OnSlideDescriptionUpdate()
	{
		Debug.Log("---------> Unsaved SET: slide text modified");
		UnsavedChangesExist = true;
	}

	void SlideUrlModified()
	{
		Debug.Log("---------> Unsaved SET: slide URL modified");
		UnsavedChangesExist = true;
	}

	void CalloutTextChange()
	{
		UnsavedChangesExist = true;
	}

	/// <summary>
	/// HandleNewCSSession posts this same notification, so the flag is cleared again after its
	/// load.
	/// </summary>
	void CSListItemClicked()
	{
		Debug.Log("---------- Unsaved reset: CSListItemClicked");
		UnsavedChangesExist = false;
	}

	void SetSlideList()
	{
		Debug.Log("---------- Unsaved reset: SetSlideList");
		UnsavedChangesExist = false;
	}

	/// <summary>
	/// Runs at most one queued action, in the order CS session, CA session, CA group, open, exit;
	/// any other flags stay set.
	/// </summary>
	void SessionSaved_Local()
	{
		UnsavedChangesExist = false;

		if(WaitCSNewSession)
		{
			HandleNewCSSession();
		}
		else if(WaitCANewSession)
		{
			HandleNewCASession();
		}
		else if(WaitCANewGroup)
		{
			HandleNewCAGroup();
		}
		else if(WaitOpenSession)
		{
			HandleOpenSession();
		}
		else if(WaitExit)
		{
			HandleExit();
		}
	}

	/// <summary>
	/// Same dispatch as a save, but reached without saving.
	/// </summary>
	void ClickContinueWithoutSave()
	{
		UnsavedChangesExist = false;

		if(WaitCSNewSession)
		{
			HandleNewCSSession();
		}
		else if(WaitCANewSession)
		{
			HandleNewCASession();
		}
		else if(WaitCANewGroup)
		{
			HandleNewCAGroup();
		}
		else if(WaitOpenSession)
		{
			HandleOpenSession();
		}
		else if(WaitExit)
		{
			HandleExit();
		}
	}

	/// <summary>
	/// The session is cleared before the title is set and the collection loaded, so the new values
	/// are not wiped.
	/// </summary>
	void HandleNewCSSession()
	{
		WaitCSNewSession = false;

		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanelAndDestroyWindow");
		PelteTo.SessionManager.use.sessionCanBeSaved = true;
		PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
		PelteTo.SessionManager.use.ClearSession();

		PelteTo.SessionManager.use.currentSessionTitle = dataToLoad.title;
		PelteTo.CollectionManager.use.LoadEntireCollection(dataToLoad.dataName);

		ViewerEditorController.use.mode = ViewerEditorController.Mode.Editor;

		NotificationCenter.DefaultCenter().PostNotification(this, "CSListItemClicked", dataToLoad.dataName);
	}

	/// <summary>
	/// Camera data is reset before the session is cleared, then the camera and scene are updated
	/// before the selected objects are applied.
	/// </summary>
	void HandleNewCASession()
	{
		WaitCANewSession = false;

		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanelAndDestroyWindow");
		PelteTo.FocusCamera.use.ResetCurrentCameraData();
		PelteTo.SessionManager.use.sessionCanBeSaved = true;
		PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
		PelteTo.SessionManager.use.ClearSession();

		PelteTo.FocusCamera.use.ResetCamera();
		PelteTo.SceneSize.use.UpdateSceneOnLoad();
		PelteTo.SceneObjectController.use.SetActiveObjectList(selectedIDs);
		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
	}

	void HandleNewCAGroup()
	{
		WaitCANewGroup = false;

		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanelAndDestroyWindow");
		PelteTo.SessionManager.use.ClearSession();
		PelteTo.SessionManager.use.sessionCanBeSaved = true;
		PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
		AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.New;
		PelteTo.SessionManager.use.ApplySessionString(groupSession, false, false, string.Empty);
		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
	}
	
	/// <summary>
	/// The flag and window are cleared before the file is read. File.ReadAllText throws on a
	/// missing path, and an empty file returns here with nothing loaded.
	/// </summary>
	void HandleOpenSession()
	{
		WaitOpenSession = false;

		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanelAndDestroyWindow");
		string sessionString = File.ReadAllText(pathToFile); 

		if(string.IsNullOrEmpty(sessionString))
		{
			Debug.LogWarning("File is empty");
			return;
		}

		AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
		PelteTo.SessionManager.use.ApplySessionString(sessionString, true, false, pathToFile);
		PelteTo.SessionManager.use.sessionCanBeSaved = true;
		PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
		PelteTo.SessionManager.use.lastPath = pathToFile;
		PelteTo.SessionManager.use.currentFileName = Path.GetFileName(pathToFile);
		FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
		// The mode follows whether the loaded session is in authoring state.
		ViewerEditorController.use.mode = ObvoRa.ObvoRaSimState.use.isAuthoring ? ViewerEditorController.Mode.Editor : ViewerEditorController.Mode.Viewer;
		UniFileBrowserModelLogic.use.CloseFileWindow();
	}

	void HandleExit()
	{
		Debug.Log("application exiting after save");
		WaitExit = false;
		ApplicationQuitController.use.ForceApplicationQuit();
	}

	/// <summary>
	/// Leaves UnsavedChangesExist as it is; only the queued actions are dropped.
	/// </summary>
	void ClickUnsavedChangesCancel()
	{
		WaitCSNewSession = false;
		WaitCANewSession = false;
		WaitCANewGroup = false;
		WaitOpenSession = false;
		WaitExit = false;
	}
}
