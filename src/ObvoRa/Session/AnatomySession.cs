using UnityEngine;
using System;
using System.Collections.Generic;
using PelteTo;

public class AnatomySession
{

	public string sessionName;
	public string sessionDisc;
	public string sessionCreator;
	public string filename;
	public bool readOnly;
	public bool isPublic;
	public string noteRootAnchor;
	
	public AnatomyState currentState;
	public List<TagData> tags;
	public List<LandmarkData> allLandmarks;
	public List<PresenterSlideData_v1> slides;
	public Guid lastFocusedSlide;
	
	public int dataVersion;
	
	public VersionData createdWithVersion;

	public AnatomySession()
	{
		//If the version of this file ever changes, we need to
		//handle the changeover in handling loading in the session file gracefully.
		dataVersion = 5;
		sessionName = string.Empty;
		sessionDisc = string.Empty;
		sessionCreator = string.Empty;
		filename = string.Empty;
		isPublic = true;
		noteRootAnchor = string.Empty;
		
		currentState = new AnatomyState();
		tags = new List<TagData>();
		allLandmarks = new List<LandmarkData>();
		Guid emptyGuid = Guid.Empty;
		lastFocusedSlide = new Guid(emptyGuid.ToString());
		slides = new List<PresenterSlideData_v1>();
		
	}
	
	public static AnatomySession Current()
	{
		//create a new, fresh session
		AnatomySession session = new AnatomySession();
		
		//populate the new session with data from the current scene.
		session.currentState = AnatomyState.Current();
		
		session.allLandmarks = LandmarksController.use.GetAllLandmarkData();
		session.slides = PresenterController.use.GetAllSlideData();
		
		session.tags = TagsController.Instance.allTags;//property of TagsController
		
		session.sessionDisc = SessionManager.use.currentSessionDiscription;
		session.sessionName = SessionManager.use.currentSessionTitle;
		
		//get the author from the User account if this person is logged in
		if(User.use.userIsAuthenticated)
		{
			session.sessionCreator = User.use.currentUser.Email;
		}
		else
		{//otherwise take the user name directly from what was entered into the interface
			session.sessionCreator = SessionManager.use.currentSessionCreator;
		}
		
		session.isPublic = SessionManager.use.isPublic;
		session.readOnly = SessionManager.use.isReadOnly;
		
		session.lastFocusedSlide = PresenterController.use.focusedSlide.guid;
		
		
		session.dataVersion = 5;
		session.noteRootAnchor = NoteController.use.GetRootAnchor();
		
		session.createdWithVersion = PelteTo.Version.use.version;
		session.createdWithVersion.latestVersionUrl = string.Empty;
		
		return session;
	}

}
