/*
 * Keeps the metadata of the open anatomy session and moves that session between memory, local XML
 * files and a web session directory. Loading goes through ApplySessionString. It reads the XML
 * root node name to choose an AnatomySession path or a CSSession path, clears the scene across
 * many controllers, then applies the loaded data. Saving either writes the serialized current
 * session and its audio files to disk, or, for web-saved sessions, checks connectivity, deletes
 * the remote file and writes a new one. The web save runs as a chain of directory event handlers
 * that subscribe and unsubscribe each other. The property-backed fields raise
 * OnSessionParametersChange only on a real change. UI requests arrive as NotificationCenter
 * messages registered in Awake and Start.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using PelteTo;

namespace PelteTo
{
	public class SessionManager : MonoBehaviour
	{
		#region Variables

		/// <summary>
		/// Set once the quit notification arrives. After that the use getter returns null instead
		/// of creating a new GameObject during teardown, so callers must null-check it.
		/// </summary>
		protected static bool ApplicationShuttingDown = false;
		
		private static SessionManager _use = null;
		/// <summary>
		/// Lazily creates a GameObject named "_SessionManager" carrying this component when no
		/// instance exists. Awake also assigns _use, so an instance already placed in the scene is
		/// adopted first.
		/// </summary>
		public static SessionManager use
		{
			get
			{
				if (ApplicationShuttingDown)
				{
					return null;
				}
				
				if (_use == null)
				{
					GameObject go = new GameObject("_SessionManager");
					_use = go.AddComponent<SessionManager>();
				}
				return _use;
			}
		}
		
		public CAFolder currentFolder = null;
		
		/// <summary>
		/// Raised by each property setter below only when the new value differs from the stored
		/// one. Setting currentSessionTitle to the same string twice fires it once.
		/// </summary>
		public event System.Action OnSessionParametersChange = null;
		
		/// <summary>
		/// Plain field holding the path of the last local save or the path passed to
		/// ApplySessionString. Changing it raises no event.
		/// </summary>
		public string lastPath = string.Empty;

		/// <summary>
		/// When true, ClickOnSaveSession also calls SaveFileForDebug after handling the save.
		/// </summary>
		public bool saveFileForDebug = false;
		
		/// <summary>
		/// Together with lastPath, decides whether ClickOnSaveSession saves in place or opens Save
		/// As.
		/// </summary>
		private bool _hasBeenSaved = false;
		public bool hasBeenSaved
		{
			get
			{
				return _hasBeenSaved;
			}
			set
			{
				if (value != _hasBeenSaved)
				{					
					_hasBeenSaved = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private bool _isWebSaved = false;
		public bool isWebSaved
		{
			get
			{
				return _isWebSaved;
			}
			set
			{
				if (value != _isWebSaved)
				{					
					_isWebSaved = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private bool _sessionCanBeSaved = false;
		public bool sessionCanBeSaved
		{
			get
			{
				return _sessionCanBeSaved;
			}
			set
			{
				if (value != _sessionCanBeSaved)
				{					
					_sessionCanBeSaved = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private bool _sessionCanBeSavedAs = false;
		public bool sessionCanBeSavedAs
		{
			get
			{
				return _sessionCanBeSavedAs;
			}
			set
			{
				if (value != _sessionCanBeSavedAs)
				{					
					_sessionCanBeSavedAs = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private string _currentSessionTitle = string.Empty;
		public string currentSessionTitle
		{
			get
			{
				return _currentSessionTitle;
			}
			set
			{
				if (value != _currentSessionTitle)
				{					
					_currentSessionTitle = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}

		private string _currentFileName = string.Empty;
		public string currentFileName
		{
			get
			{
				return _currentFileName;
			}
			set
			{
				if (value != _currentFileName)
				{					
					_currentFileName = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private string _currentSessionDiscription = string.Empty;
		public string currentSessionDiscription
		{
			get
			{
				return _currentSessionDiscription;
			}
			set
			{
				if (value != _currentSessionDiscription)
				{					
					_currentSessionDiscription = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private string _currentSessionCreator = string.Empty;
		public string currentSessionCreator
		{
			get
			{
				return _currentSessionCreator;
			}
			set
			{
				if (value != _currentSessionCreator)
				{					
					_currentSessionCreator = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		private bool _isReadOnly = false;
		public bool isReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (value != _isReadOnly)
				{					
					_isReadOnly = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		/// <summary>
		/// Starts true and ClearSession resets it to true. GetWebSessionFile turns it into IsPublic
		/// 1 or 0 on a newly built root folder.
		/// </summary>
		private bool _isPublic = true;
		public bool isPublic
		{
			get
			{
				return _isPublic;
			}
			set
			{
				if (value != _isPublic)
				{					
					_isPublic = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		/// <summary>
		/// The session as loaded. ApplyObvoRaSession upgrades it in place through
		/// ConvertOldSessions. For a CSSession it holds the result of ConvertToCASession.
		/// </summary>
		public AnatomySession initialSession = null;
		
		private bool _hasInitialSession = false;
		public bool hasInitialSession
		{
			get
			{
				return _hasInitialSession;
			}
			set
			{
				if (value != _hasInitialSession)
				{					
					_hasInitialSession = value;
					
					if (OnSessionParametersChange != null)
					{
						OnSessionParametersChange();
					}
				}
			}
		}
		
		/// <summary>
		/// True only when the applied string had a CSSession root, in which case csSession holds
		/// that object. Otherwise csSession is set to null.
		/// </summary>
		public bool initialSessionIsCS4 = false;
		
		public TaltaLor.CSSession csSession = null;
		
		/// <summary>
		/// Shared between CheckInternetBeforeWebSave, which resets and polls them, and
		/// CheckForInternetConnection_Response, which fills them in.
		/// </summary>
		private bool receivedInternetResponse = false;
		private bool haveInternetConnection = false;
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Loading runs as a coroutine so the clear and the apply happen on separate frames. With
		/// the default arguments the session counts as unsaved and not web-saved, with an empty
		/// last path.
		/// </summary>
		public void ApplySessionString(string sessionString, bool sessionHasBeenSaved = false, bool sessionIsWebSaved = false, string lastSavedPath = "")
		{
			StartCoroutine(DoApplySessionString(sessionString, sessionHasBeenSaved, sessionIsWebSaved, lastSavedPath));
		}
		
		private IEnumerator DoApplySessionString(string sessionString, bool sessionHasBeenSaved, bool sessionIsWebSaved, string lastSavedPath)
		{
			// Any root name other than the two handled below makes the coroutine end without
			// changes or an error log.
			string rootNodeName = Utilities.GetXMLRootNodeNameForXMLString(sessionString);
			
			if (rootNodeName == "AnatomySession")
			{
				AnatomySession session = Utilities.Deserialize<AnatomySession>(sessionString);
			
				// A failed deserialization stops before ClearSession, so the scene that is
				// currently loaded stays intact.
				if (session == null)
				{
					Debug.LogError("Failed to get session");
					yield break;
				}
				
				yield return null;
			
				ClearSession();
			
				yield return null;
			
				// These flags are set after ClearSession because ClearSession resets
				// hasInitialSession, hasBeenSaved, lastPath and isWebSaved; setting them earlier
				// would be overwritten.
				hasInitialSession = true;
			
				hasBeenSaved = sessionHasBeenSaved;
				lastPath = lastSavedPath;
				isWebSaved = sessionIsWebSaved;
			
				initialSessionIsCS4 = false;
				csSession = null;
			
				ApplyObvoRaSession(session);
				
			}
			else if (rootNodeName == "CSSession")
			{
				TaltaLor.CSSession session = Utilities.Deserialize<TaltaLor.CSSession>(sessionString);
			
				if (session == null)
				{
					Debug.LogError("Failed to get session");
					yield break;
				}
				
				yield return null;
			
				ClearSession();
			
				yield return null;
			
				hasInitialSession = true;
			
				hasBeenSaved = sessionHasBeenSaved;
				lastPath = lastSavedPath;
				isWebSaved = sessionIsWebSaved;
			
				initialSessionIsCS4 = true;
				csSession = session;
			
				// ApplyQuareRaSession sets hasBeenSaved to true itself, so the sessionHasBeenSaved
				// argument does not survive on this path.
				ApplyQuareRaSession(session);
			}
		}
		
		/// <summary>
		/// The anatomy root is reset only if it exists, while the other controllers are accessed
		/// directly. Each property reset below fires OnSessionParametersChange if it changes a
		/// value, so one clear can raise it up to nine times.
		/// </summary>
		public void ClearSession()
		{
			if (ObvoRa.AnatomyRoot.use != null)
			{
				ObvoRa.AnatomyRoot.use.ResetAnatomyRoot();		
			}
			
			CalloutController.use.DeleteAllCallouts();
			
			initialSession = null;
			hasInitialSession = false;
			currentSessionCreator = string.Empty;
			currentSessionDiscription = string.Empty;
			currentSessionTitle = string.Empty;
			lastPath = string.Empty;
			hasBeenSaved = false;
			isWebSaved = false;
			isPublic = true;
			currentFileName = string.Empty;
			isReadOnly = false;
			
			SceneObjectController.use.ClearScene();
			
			PresenterController.use.ClearSlides(false, false);
			
			TagsController.Instance.ClearAllTags();
			
			NoteController.use.DeleteAllNotes();	
			
			ObvoRa.CASelection.use.Clear();
			
			UndoManager.use.ClearUndoStack();
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SlideDescriptionReset");
		}
		
		/// <summary>
		/// The out value is first set to a new empty WebSessionFile, so the caller always gets an
		/// object. The method returns false only when no WebSessionDirectory instance exists. The
		/// content is the serialized AnatomySession.Current(), titled and described from the
		/// current metadata.
		/// </summary>
		public bool GetWebSessionFile(out WebSessionFile webSessionFile)
		{
			webSessionFile = new WebSessionFile();
			
			if (WebSessionDirectory.Instance == null)
			{
				return false;
			}
			
			// With an empty folder list a fresh root folder is built here. Otherwise the
			// currentFolder set earlier is reused and its user ids are overwritten.
			if (WebSessionDirectory.Instance.AWSSession.Content.Folders.Count == 0) //this is the root
			{
				currentFolder = new CAFolder();
				if (isPublic)
				{
					currentFolder.IsPublic = 1;
				}
				else
				{
					currentFolder.IsPublic = 0;
				}
				currentFolder.Name = "Root";	
			}
			
			currentFolder.UserId = WebSessionDirectory.Instance.AWSSession.UserId;
			currentFolder.UniqueId = WebSessionDirectory.Instance.AWSSession.FederatedUserId;
			
			CAFile file = new CAFile();
			file.Description = currentSessionDiscription;
			file.Title = currentSessionTitle;
			
			CASession session = new CASession();
			session.SessionDescription = currentSessionDiscription;
			session.SessionName = currentSessionTitle;
			
			AnatomySession anatomySession = AnatomySession.Current();
			session.Content = Utilities.Serialize<AnatomySession>(anatomySession);
			
			webSessionFile = WebSessionDirectory.Instance.CreateFile(currentFolder, file);
			webSessionFile.CASession = session;
			return true;
		}

		#endregion
		
		#region Save Session
		
		/// <summary>
		/// Media files are copied before the session XML is written, so an exception from
		/// SaveMediaFiles propagates before any state changes. For dir/a.xml, media go to dir plus
		/// the separator, dir is stored under "lastSavedDirectory", and currentFileName becomes
		/// a.xml.
		/// </summary>
		public void SaveSession_local(string pathToFile)
		{
			
			Debug.Log("saving... " + pathToFile);
			
			SaveMediaFiles(Path.GetDirectoryName(pathToFile) + Path.DirectorySeparatorChar);
			
			string saveDir = Path.GetDirectoryName(pathToFile);
			
			PlayerPrefs.SetString("lastSavedDirectory", saveDir);
			
			string previousFileName = currentFileName;
			
			// currentFileName is changed before AnatomySession.Current() is serialized. If the
			// write throws, the previous name is restored and the exception rethrown, which leaves
			// lastPath and the saved flags untouched.
			currentFileName = Path.GetFileName(pathToFile);
			
			AnatomySession anatomySession = AnatomySession.Current();
			string anatomySessionString = Utilities.Serialize<AnatomySession>(anatomySession);

			try
			{
				using(StreamWriter newTask = new StreamWriter(pathToFile))
	            {
	                newTask.WriteLine(anatomySessionString);
	            }
			}
			catch
			{
				currentFileName = previousFileName;
				throw;
			}
			
			lastPath = pathToFile;
			
			// A successful local save clears isWebSaved, so the next ClickOnSaveSession overwrites
			// this file instead of saving to the web.
			hasBeenSaved = true;
			isWebSaved = false;
			
			NotificationCenter.DefaultCenter().PostNotification(use, "ShowSaveFeedback");
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SessionSaved_Local");
		}
		
		/// <summary>
		/// For every slide's audio clip whose original file exists, the file is copied under its
		/// GUID file name, overwriting any copy already there, and the clip is marked saved.
		/// Missing source files are skipped and stay unmarked. The name is concatenated directly,
		/// so the directory argument must end with a separator.
		/// </summary>
		public void SaveMediaFiles(string pathToSessionDirectory)
		{
			foreach (PresenterSlideData_v1 slide in AnatomySession.Current().slides)
			{
				foreach (SlideMediaData.AudioMedia audioMedia in slide.slideMediaData.audioClips)
				{
					if (File.Exists(audioMedia.originalFilePath))
					{
						File.Copy(audioMedia.originalFilePath,pathToSessionDirectory + audioMedia.GetGuidFilename(), true);
						audioMedia.hasBeenSaved = true;
					}
				}
			}
		}
		
		#endregion
		
		#region Apply Session
		
		/// <summary>
		/// Stores the session, upgrades it in place, copies its metadata into the properties and
		/// clears the slides. It then applies the scene state and slide list and finally waits for
		/// streaming before signalling readiness.
		/// </summary>
		public void ApplyObvoRaSession(AnatomySession session)
		{
			initialSession = session;
			
			ConvertOldSessions();

			currentSessionCreator = initialSession.sessionCreator;
			currentSessionDiscription = initialSession.sessionDisc;
			currentSessionTitle = initialSession.sessionName;
			currentFileName = initialSession.filename;
			isReadOnly = initialSession.readOnly;
			isPublic = initialSession.isPublic;

			PresenterController.use.ClearSlides(false, false);
			
			
			// Jumps to the first slide when not authoring, or when authoring and no last focused
			// slide is stored. When authoring with a stored Guid, the flag stays false and the
			// Guid goes to PresenterController further down.
			bool setToFirstSlide = false;
			
			if (!ObvoRa.ObvoRaSimState.use.isAuthoring)
			{
				setToFirstSlide = true;
			}
			else if (session.lastFocusedSlide == System.Guid.Empty)
			{
				setToFirstSlide = true;
			}
			
			// select first slide- DEPRECATED
			if (initialSession.slides.Count > 0)
			{
				PresenterSlideData_v1 firstSlide = initialSession.slides[0];
				int lowestIndex = initialSession.slides[0].index;
				foreach (PresenterSlideData_v1 slide in initialSession.slides)
				{
					if (slide.index < lowestIndex)
					{
						lowestIndex = slide.index;
						firstSlide = slide;
					}
				}
			}
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SetNoteRootAnchor", initialSession.noteRootAnchor);
			
			
			SceneObjectController.use.SetActiveObjectList(initialSession.currentState.activeObjects);
			
			TagsController.Instance.SetTagsFromList(initialSession.tags, true);
			
			// The transition is immediate, and the camera reset data below is taken from the same
			// final state.
			TransitionAnatomyState transAnatomy = new TransitionAnatomyState();
			transAnatomy.finalState = initialSession.currentState;
			transAnatomy.doImmediate = true;
			NotificationCenter.DefaultCenter().PostNotification(this, "DoStateTransition", transAnatomy);
			
			FocusCamera.use.SetCurrentResetCameraData(transAnatomy.finalState.focusCamData.focusPos, transAnatomy.finalState.focusCamData.focusRot.eulerAngles, transAnatomy.finalState.focusCamData.distance);
			
			if (!session.lastFocusedSlide.Equals(System.Guid.Empty))
			{
				PresenterController.use.lastFocusedSlideGuid = session.lastFocusedSlide;
			}
			
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SetSlideList", initialSession.slides);
			
			LinkedObjectController.use.SetToLinkDataList(initialSession.currentState.linkObject);
			
			// Readiness is signalled only after this coroutine finishes, not at the end of this
			// method.
			StartCoroutine(WaitForObjectsAreReady(setToFirstSlide));
		}
		
		/// <summary>
		/// Waits one second, then waits each frame until CollectionManager stops streaming, then
		/// one more frame. Only after that does it post SceneObjectsAreReady, followed by
		/// ClickOnStartOver when requested. The loop has no time limit, so the notifications wait
		/// as long as streaming continues.
		/// </summary>
		private IEnumerator WaitForObjectsAreReady(bool setToFirstSlide)
		{
			yield return new WaitForSeconds(1.0f);
			
			while (PelteTo.CollectionManager.use.isStreaming)
			{
				yield return null;
			}
			
			yield return null;
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SceneObjectsAreReady");
			
			if (setToFirstSlide)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "ClickOnStartOver");
			}
		}
		
		/// <summary>
		/// The creator comes from the current user rather than the session, isReadOnly is always
		/// false, and the session is marked saved. Unlike the AnatomySession path, no
		/// ConvertOldSessions or state transition runs here. The collection is loaded by the
		/// session's data file name and the slide list comes from the converted session.
		/// </summary>
		private void ApplyQuareRaSession(TaltaLor.CSSession session)
		{
			currentSessionCreator = User.use.currentUser.UserName;
			currentSessionDiscription = session.sessionDiscription;
			currentSessionTitle = session.sessionName;
			currentFileName = session.sessionFilename;
			isReadOnly = false;
			isPublic = session.isPublic;
			hasBeenSaved = true;
			
			initialSession = session.ConvertToCASession();
			
			PelteTo.CollectionManager.use.LoadEntireCollection(session.dataFileName);
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SetSlideList", initialSession.slides);
		}
		#endregion
		
		#region Convert Sessions
		
		/// <summary>
		/// Upgrades initialSession in place, gated by dataVersion. Version 0 passes both checks,
		/// versions 1 and 2 pass only the second, and 3 or higher are left unchanged.
		/// </summary>
		private void ConvertOldSessions()
		{
			if (initialSession.dataVersion == 0)
			{
				// For version 0, focus camera data is rebuilt from the anatomy root data, and its
				// distance is taken from the camera root position's z. The same is done for every
				// slide state.
				initialSession.currentState.focusCamData = initialSession.currentState.anatomyRootData.ConvertToFocusCameraData();
				initialSession.currentState.focusCamData.distance = initialSession.currentState.cameraData.rootPosition.z;
				
				foreach (PresenterSlideData_v1 slide in initialSession.slides)
				{
					slide.slideState.focusCamData = slide.slideState.anatomyRootData.ConvertToFocusCameraData();
					slide.slideState.focusCamData.distance = slide.slideState.cameraData.rootPosition.z;
				}
			}
			
			if (initialSession.dataVersion <= 2)
			{
				// activeObjects is replaced with an empty list before frame numbers are converted.
				// Tags and landmarks then look up object IDs through CA_FrameNumberMapping,
				// replacing each tag's old ID list entirely.
				initialSession.currentState.activeObjects = new List<string>();
				
				initialSession.currentState.ConverFromFrameNumbers();
				foreach (PresenterSlideData_v1 slide in initialSession.slides)
				{
					slide.slideState.ConverFromFrameNumbers();
				}
				
				foreach (TagData tag in initialSession.tags)
				{
					tag.objectIDsWithThisTag.Clear();
					tag.objectIDsWithThisTag = ObvoRa.CA_FrameNumberMapping.use.GetIDs(tag.frameWithThisTag);
				}
				
				foreach (LandmarkData landmark in initialSession.allLandmarks)
				{
					landmark.parentObjectID = ObvoRa.CA_FrameNumberMapping.use.GetID(landmark.parentFrame);
				}
			}
			
		}
		#endregion
	
		#region Private Callbacks
		
		private void SaveFileForDebug()
		{
		}
		
		#endregion
		
		
		/// <summary>
		/// Adopts the first instance as the singleton. Each registered message name matches a
		/// private method in this class.
		/// </summary>
		private void Awake()
		{
			if (_use == null)
			{
				_use = this;
			}
			
			NotificationCenter.DefaultCenter().AddObserver(this, "SetSessionTitle");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetSessionDisc");
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnSaveSession");
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnSaveSessionAs");
			NotificationCenter.DefaultCenter().AddObserver(this, "CheckForInternetConnection_Response");
		}
		
		#region Save/Upload Session
		
		/// <summary>
		/// A session saved with a path and marked web-saved goes through a connectivity check and
		/// then the web save. One saved locally is overwritten at lastPath. Anything else opens
		/// Save As.
		/// </summary>
		private void ClickOnSaveSession()
		{
			if (use.hasBeenSaved && use.lastPath != string.Empty)
			{
				if (use.isWebSaved)
				{
					StartCoroutine(CheckInternetBeforeWebSave());
				}
				else
				{
					SaveSession_local(use.lastPath);
				}
			}
			else
			{
				ClickOnSaveSessionAs();
			}
			
			if (saveFileForDebug)
			{
				SaveFileForDebug();
			}
		}
		
		/// <summary>
		/// Both flags are reset before the request so an answer from an earlier check is not
		/// reused. The loop then waits each frame until CheckForInternetConnection_Response sets
		/// receivedInternetResponse.
		/// </summary>
		private IEnumerator CheckInternetBeforeWebSave()
		{
			receivedInternetResponse = false;
			haveInternetConnection = false;

			InternetConnection.use.CheckForInternetConnection();
			
			while (!receivedInternetResponse)
			{
				yield return null;
			}
			
			if (haveInternetConnection)
			{
				DoSaveSession_Web();
			}
			else
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "ShowSaveInternetFeedback");
			}
		}
		
		/// <summary>
		/// The remote file is replaced rather than updated in place. If a file with the same S3Name
		/// exists in currentFolder, delete handlers are attached and the delete starts; the new
		/// file is written later in OnWebDeleteSuccess. With no match, Save As opens instead.
		/// </summary>
		private void DoSaveSession_Web()
		{
			
			
			WebSessionFile file;
			if (!use.GetWebSessionFile(out file))
			{
				ClickOnSaveSessionAs();
				return;
			}

			foreach (CAFile caFile in use.currentFolder.Files)
			{
				if (caFile.S3Name == file.CAFile.S3Name)
				{
					WebSessionDirectory.Instance.OnDeleteSessionCompleted += OnWebDeleteSuccess;
					WebSessionDirectory.Instance.OnDeleteSessionFailed += OnWebDeleteFail;
					
					NotificationCenter.DefaultCenter().PostNotification(this, "ShowSaveSpinner");
					
					WebSessionDirectory.Instance.DeleteFile(caFile.S3Name);

					return;
				}
			}
			ClickOnSaveSessionAs();
		}
		
		/// <summary>
		/// Unsubscribes both update handlers so a later web save does not attach them a second
		/// time.
		/// </summary>
		private void OnWebSaveFailed(string filename, string message)
		{
			Debug.Log("Save failed");
			NotificationCenter.DefaultCenter().PostNotification(this, "HideSaveSpinner");
			ClickOnSaveSessionAs();
			
			WebSessionDirectory.Instance.OnUpdateSessionCompleted -= OnWebSaveSuccess;
			WebSessionDirectory.Instance.OnUpdateSessionFailed -= OnWebSaveFailed;
		}
		
		/// <summary>
		/// Hides the spinner, shows save feedback, unsubscribes both update handlers, then posts
		/// RefreshLogin.
		/// </summary>
		private void OnWebSaveSuccess(string filename)
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "HideSaveSpinner");
			NotificationCenter.DefaultCenter().PostNotification(this, "ShowSaveFeedback");
			
			WebSessionDirectory.Instance.OnUpdateSessionCompleted -= OnWebSaveSuccess;
			WebSessionDirectory.Instance.OnUpdateSessionFailed -= OnWebSaveFailed;

			NotificationCenter.DefaultCenter().PostNotification(this, "RefreshLogin");
		}
		
		/// <summary>
		/// Swaps the subscriptions from the delete events to the update events before writing. The
		/// file is rebuilt through GetWebSessionFile so it carries a fresh serialization, then
		/// added to the directory and written.
		/// </summary>
		private void OnWebDeleteSuccess(string filename)
		{
			WebSessionDirectory.Instance.OnDeleteSessionCompleted -= OnWebDeleteSuccess;
			WebSessionDirectory.Instance.OnDeleteSessionFailed -= OnWebDeleteFail;
			
			WebSessionDirectory.Instance.OnUpdateSessionCompleted += OnWebSaveSuccess;
			WebSessionDirectory.Instance.OnUpdateSessionFailed += OnWebSaveFailed;
			
			WebSessionFile file;
			if (!use.GetWebSessionFile(out file))
			{
				Debug.Log("Failed");
				ClickOnSaveSessionAs();
				return;
			}
			
			WebSessionDirectory.Instance.AddFile(file);

			WebSessionDirectory.Instance.WriteFile(file);
			
		}
		
		/// <summary>
		/// Unsubscribes both delete handlers, hides the spinner and falls back to Save As.
		/// </summary>
		private void OnWebDeleteFail(string filename, string message)
		{
			WebSessionDirectory.Instance.OnDeleteSessionCompleted -= OnWebDeleteSuccess;
			WebSessionDirectory.Instance.OnDeleteSessionFailed -= OnWebDeleteFail;
			
			NotificationCenter.DefaultCenter().PostNotification(this, "HideSaveSpinner");
			
			Debug.Log("Delete failed");
			ClickOnSaveSessionAs();
		}
		
		private void ClickOnSaveSessionAs()
		{
			FocusPanelLogic.FocusMenuManager.use.ShowSaveAs();
		}

		/// <summary>
		/// A null title becomes an empty string, so currentSessionTitle never holds null from this
		/// path. Data that is not a string makes the cast throw.
		/// </summary>
		private void SetSessionTitle(Notification n)
		{
			string title = (string)n.data;
			
			if (title == null)
			{
				title = string.Empty;
			}
			
			currentSessionTitle = title;
		}
		
		/// <summary>
		/// Same handling as SetSessionTitle: null becomes empty and data that is not a string
		/// throws on the cast.
		/// </summary>
		private void SetSessionDisc(Notification n)
		{
			string disc = (string)n.data;
			
			if (disc == null)
			{
				disc = string.Empty;
			}
			
			currentSessionDiscription = disc;
		}
		#endregion
		
		/// <summary>
		/// The quit observer is registered here rather than in Awake.
		/// </summary>
		void Start ()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
		}
		
		/// <summary>
		/// From now on the use getter returns null.
		/// </summary>
		private void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}
		
		/// <summary>
		/// The data must be a boxed bool, and null data throws when unboxed.
		/// receivedInternetResponse is set last, after haveInternetConnection holds the result.
		/// </summary>
		private void CheckForInternetConnection_Response(Notification n)
		{
			bool internetResponce = (bool)n.data;
			
			if (internetResponce)
			{
				haveInternetConnection = true;
			}
			else
			{
				haveInternetConnection = false;
			}
			
			receivedInternetResponse = true;
		}
		
	}
}
