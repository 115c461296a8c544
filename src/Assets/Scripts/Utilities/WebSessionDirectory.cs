/*
 * Keeps an in-memory directory of session files keyed by a flattened storage path, and runs
 * delete, download and upload requests for them from Update. Initialize, given an AWSSession,
 * fills the dictionary from the session content's folders and subscriptions through ProcessFolder,
 * then sets the loaded flag that Update needs before any queue is worked. Callers queue work
 * through DeleteFile, OpenFile and WriteFile. On each timer tick ProcessRequests advances only the
 * head of one queue, through a state machine whose remote steps run as coroutines that write
 * progress, result flags and state back onto the shared WebSessionFile. Outcomes are reported
 * through events, and a small state object is loaded from PlayerPrefs at Start and saved on pause
 * or on the quit notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PelteTo;

public class WebSessionDirectory : MonoBehaviour {
	/// <summary>
	/// In these signatures, filename is the WebSessionFile's Filename, which is also its key in
	/// Entries (AddFile keys by it).
	/// </summary>
	public delegate void DeleteSessionCompletedEvent(string filename);
	public delegate void DeleteSessionFailedEvent(string filename, string message);
	public delegate void GetSessionCompletedEvent(WebSessionFile file);
	public delegate void GetSessionFailedEvent(string filename, string message);
	public delegate void GetSessionProgressEvent(string filename, float progress);
	public delegate void UpdateSessionCompletedEvent(string filename);
	public delegate void UpdateSessionFailedEvent(string filename, string message);

	/// <summary>
	/// The completed and failed events are raised from ProcessRequests when a queue head finishes,
	/// and OnGetSessionCompleted is also raised from OpenFile when the session is already loaded.
	/// Progress is raised from GetObject every frame while downloading.
	/// </summary>
	public event DeleteSessionCompletedEvent OnDeleteSessionCompleted;
	public event DeleteSessionFailedEvent OnDeleteSessionFailed;
	public event GetSessionCompletedEvent OnGetSessionCompleted;
	public event GetSessionFailedEvent OnGetSessionFailed;
	public event GetSessionProgressEvent OnGetSessionProgress;
	public event UpdateSessionCompletedEvent OnUpdateSessionCompleted;
	public event UpdateSessionFailedEvent OnUpdateSessionFailed;

	public const string FolderNamePrivate = "private/";
	public const string FolderNamePublic = "public/";

	/// <summary>
	/// Assigned in Start, not when the component is created, so it reads null until this
	/// behaviour's Start has run; a second instance's Start would replace it.
	/// </summary>
	public static WebSessionDirectory Instance = null;		// only singleton!

	/// <summary>
	/// Seconds between ProcessRequests calls. Each call moves a queue head by at most one state, so
	/// a delete or update needs at least three ticks (start, S3 step done, DrariVo step done), and
	/// a get needs at least two.
	/// </summary>
	public float WebRequestTimer = 0.25f;       // how often to run queues

	private AWSSession _awsSession = null;
	private Dictionary<string, WebSessionFile> _entries = null;
	private string _ext = ".cas";
	private bool _isLoaded = false;
	private WebSessionDirectoryState _state = null;
	/// <summary>
	/// Created in Start along with _entries, so the public methods that lock on it must not be
	/// called before Start has run.
	/// </summary>
	private object _sync = null;
	/// <summary>
	/// Countdown in seconds until the next ProcessRequests tick; reset to WebRequestTimer each time
	/// it reaches zero.
	/// </summary>
	private float _webRequestTime;

	/// <summary>
	/// Each queue holds at most one entry per Filename, checked on insert. Only index 0 is ever
	/// worked on, and it stays there until its last state has been handled.
	/// </summary>
	private List<WebSessionFile> _deleteQueue = new List<WebSessionFile>();
	private List<WebSessionFile> _getQueue = new List<WebSessionFile>();
	private List<WebSessionFile> _updateQueue = new List<WebSessionFile>();

	public AWSSession AWSSession {
		get {return _awsSession;}
		set {_awsSession = value;}
	}

	/// <summary>
	/// Returns 0 before Start, while the dictionary has not been created.
	/// </summary>
	public int Count {
		get {return (_entries != null ? _entries.Count : 0);}
	}

	/// <summary>
	/// Returns the live dictionary that every method below reads and changes, not a copy.
	/// </summary>
	public Dictionary<string, WebSessionFile> Entries {
		get {return _entries;}
		set {_entries = value;}
	}

	/// <summary>
	/// Overwritten by Initialize with the session's S3Extension.
	/// </summary>
	public string Extension {
		get {return _ext;}
		set {_ext = value;}
	}

	/// <summary>
	/// Update works the queues only while this is true and an AWSSession is set; Initialize sets it
	/// after the directory is filled.
	/// </summary>
	public bool IsLoaded {
		get {return _isLoaded;}
		set {_isLoaded = value;}
	}

	public WebSessionDirectoryState State {
		get {return _state;}
		set {_state = value;}
	}

	//-------------------------------------------------------------------
	// Called when the application goes into background or foreground
	// on mobile platforms.
	// This Concept originally not part of unity, but check out this:
	// http://forum.unity3d.com/threads/50208-onApplicationFocus-Kinda-Special-Proposition
	//-------------------------------------------------------------------
	private void OnApplicationPause() {
		// Saving on pause keeps the state if the app is ended while in the background and the quit
		// notification never arrives.
		StorePlayerPrefs();
	}

	//-------------------------------------------------------------------
	// Called by NotificationCenter (set in Start())
	//-------------------------------------------------------------------
	private void OnApplicationQuitNotification() {
		// Registered by method name with the NotificationCenter in Start.
		StorePlayerPrefs();
	}

	//-------------------------------------------------------------------
	// Called when the behavior goes out of scope
	//-------------------------------------------------------------------
	private void OnDisable() {
		// Removing exactly the handlers added in OnEnable keeps a disable and re-enable cycle from
		// subscribing them twice, which would log every outcome twice.
		OnDeleteSessionCompleted -= OnDeleteSessionCompletedHandler;
		OnDeleteSessionFailed -= OnDeleteSessionFailedHandler;
		OnGetSessionCompleted -= OnGetSessionCompletedHandler;
		OnGetSessionFailed -= OnGetSessionFailedHandler;
		OnGetSessionProgress -= OnGetSessionProgressHandler;
		OnUpdateSessionCompleted -= OnUpdateSessionCompletedHandler;
		OnUpdateSessionFailed -= OnUpdateSessionFailedHandler;
	}

	//-------------------------------------------------------------------
	// Called when the behavior becomes visible
	//-------------------------------------------------------------------
	private void OnEnable() {
		// The class listens to its own events only to log outcomes; outside listeners are invoked
		// alongside these handlers.
		OnDeleteSessionCompleted += OnDeleteSessionCompletedHandler;
		OnDeleteSessionFailed += OnDeleteSessionFailedHandler;
		OnGetSessionCompleted += OnGetSessionCompletedHandler;
		OnGetSessionFailed += OnGetSessionFailedHandler;
		OnGetSessionProgress += OnGetSessionProgressHandler;
		OnUpdateSessionCompleted += OnUpdateSessionCompletedHandler;
		OnUpdateSessionFailed += OnUpdateSessionFailedHandler;
	}

	//-------------------------------------------------------------------
	// Initialize the instance of the WebSessionDirectory
	//-------------------------------------------------------------------
	private void Start() {
		// Local setup
		_entries = new Dictionary<string, WebSessionFile>();
		_sync = new object();
		// Starting the countdown full means the first tick comes one interval after Start.
		_webRequestTime = WebRequestTimer;

		// Deserialize player prefs
		_state = GetPlayerPrefs();
		// GetPlayerPrefs returns null when nothing was saved, in which case a default state is
		// used.
		if(_state == null) {
			_state = new WebSessionDirectoryState();
		}

		// Setup single instance
		Instance = this;

		// Register application quit notification
		NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
	}

	//-------------------------------------------------------------------
	// Execute web requests on timer
	//-------------------------------------------------------------------
	private void Update() {
		// Counts down by frame time. When it crosses zero it resets to the full interval instead
		// of carrying the overshoot, so a 0.3 s frame with 0.1 s left still waits a full 0.25 s
		// for the next tick.
		_webRequestTime -= Time.deltaTime;
		if(_webRequestTime <= 0) {
			_webRequestTime = WebRequestTimer;

			// While unloaded or without a session, queued requests stay queued rather than being
			// dropped.
			if(_isLoaded && _awsSession != null) {		// only run if loaded
				ProcessRequests();
			}
		}
	}

	//-------------------------------------------------------------------
	// AddFile()
	//-------------------------------------------------------------------
	public void AddFile(WebSessionFile entry) {
		// For an existing key, the stored object stays in the dictionary and is handed to
		// entry.CopyTo instead of being replaced, so references to it held elsewhere, such as by a
		// queue, remain the ones in Entries. A new key stores the passed object itself.
		lock(_sync) {
			if(_entries.ContainsKey(entry.Filename)) {
				WebSessionFile file = _entries[entry.Filename] as WebSessionFile;
				entry.CopyTo(file);
			} else {
				_entries.Add(entry.Filename, entry);
			}
		}
	}

	//-------------------------------------------------------------------
	// AddFolder()
	//-------------------------------------------------------------------
	public void AddFolder(CAFolder folder) {
		lock(_sync) {
			// A null folder or one with no files is skipped without raising any event.
			if(folder != null && folder.Files != null && folder.Files.Count > 0) {
				ProcessFolder(folder);
			}
		}
	}

	//-------------------------------------------------------------------
	// Clear()
	//-------------------------------------------------------------------
	public void Clear() {
		lock(_sync) {
			// Only the dictionary is emptied; queued requests stay and keep running against their
			// own WebSessionFile objects.
			_entries.Clear();
		}
	}

	//-------------------------------------------------------------------
	// CreateFile()
	//-------------------------------------------------------------------
	public WebSessionFile CreateFile(CAFolder folder, CAFile file) {
		// Changes the passed CAFile (S3Name, IsPublic) but does not add anything to Entries. The
		// file reaches the directory only after an update through WriteFile finishes successfully,
		// via AddFile in ProcessRequests.
		string path = MakeUniqueFileName(folder, file);		// make sure uniquness preserved
		file.S3Name = path;
		file.IsPublic = folder.IsPublic;

		return new WebSessionFile(path, folder, file);
	}

	//-------------------------------------------------------------------
	// DeleteFile()
	//-------------------------------------------------------------------
	public void DeleteFile(string filename) {
		// Unknown filenames are ignored without an event, and a filename already waiting in the
		// delete queue is not queued twice. The entry stays in Entries until both delete steps
		// succeed.
		lock(_sync) {
			if(_entries.Count > 0) {
				if(_entries.ContainsKey(filename)) {
					WebSessionFile file = _entries[filename] as WebSessionFile;
					bool exists = false;

					foreach (WebSessionFile item in _deleteQueue) {
						if(item.Filename == filename) {
							exists = true;
							break;
						}
					}
					
					if(!exists) {
						_deleteQueue.Add(file);
					}
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// FireGetSessionProgressEvent()
	//-------------------------------------------------------------------
	public virtual void FireGetSessionProgressEvent(string filename, float progress) {
		// Public so code outside this class can raise the event, since a C# event can only be
		// invoked from its declaring class.
		if(OnGetSessionProgress != null) {
			OnGetSessionProgress(filename, progress);
		}
	}

	//-------------------------------------------------------------------
	// FireGetSessionFailedEvent()
	//-------------------------------------------------------------------
	public virtual void FireGetSessionFailedEvent(string filename, string message) {
		// Same purpose as FireGetSessionProgressEvent, for the get-failed event.
		if(OnGetSessionFailed != null) {
			OnGetSessionFailed(filename, message);
		}
	}

	//-------------------------------------------------------------------
	// Initialize()
	//-------------------------------------------------------------------
	public bool Initialize(AWSSession awsSession) {
		// Returns false and leaves IsLoaded as it was if anything throws, including a null
		// awsSession at the S3Extension read. Because Clear runs first, a failed call can leave an
		// empty or partly filled directory.
		bool status = true;

		try {
			Clear();
			_awsSession = awsSession;
			_ext = _awsSession.S3Extension;

			lock(_sync) {
				// Process private folders
				if(_awsSession.Content != null && _awsSession.Content.Folders != null && _awsSession.Content.Folders.Count > 0) {
					for(int z = 0; z < _awsSession.Content.Folders.Count; z++) {
						CAFolder folder = _awsSession.Content.Folders[z];
						if(folder != null && folder.Files != null && folder.Files.Count > 0) {
							ProcessFolder(folder);
						}
					}
				}
				
				// Process public folders
				if(_awsSession.Content != null && _awsSession.Content.Subscriptions != null && _awsSession.Content.Subscriptions.Count > 0) {
					for(int z = 0; z < _awsSession.Content.Subscriptions.Count; z++) {
						CAFolder folder = _awsSession.Content.Subscriptions[z];
						if(folder != null && folder.Files != null && folder.Files.Count > 0) {
							ProcessFolder(folder);
						}
					}
				}
			}

			// Set only after every folder is processed, which is what lets Update start working
			// the queues.
			_isLoaded = true;
		} catch(System.Exception ex) {
			Debug.Log(string.Format("WebSessionDirectory.Initialize() Exception: {0}", ex.Message));
			status = false;
		}

		return status;
	}

	//-------------------------------------------------------------------
	// MakeUniqueFileName()
	// This is how we flatten the file structure
	//-------------------------------------------------------------------
	public string MakeUniqueFileName(CAFolder folder, CAFile file) {
		// Builds UniqueId, a slash, "public/" or "private/", then the folder name with spaces as
		// underscores, runs that and the title through the CAS3Api validators, and joins them with
		// one slash. With UniqueId "abc", IsPublic 1, Name "My Notes" and Title "Week 1", the
		// result is "abc/public/My_Notes/Week_1" if the validators leave those parts unchanged.
		string uniqueId = folder.UniqueId;
		// A null or empty UniqueId gets no slash, so the path then starts directly with the public
		// or private prefix.
		if(!string.IsNullOrEmpty(uniqueId) && !uniqueId.EndsWith("/")) {
			uniqueId += "/";
		}

		// Only the value 1 counts as public; any other value goes under private/.
		if(folder.IsPublic == 1) {
			uniqueId += FolderNamePublic;
		} else {
			uniqueId += FolderNamePrivate;
		}

		// These steps mirror ProcessFolder, so for a non-empty UniqueId a file created through
		// CreateFile gets the same key that ProcessFolder would give it on a later Initialize;
		// both need to change together.
		uniqueId += folder.Name.Replace(" ", "_");			// now filename is the same in all cases in each folder.

		string fixedFolder = CAS3Api.Utils.CreateValidS3FolderName(uniqueId);
		// Guarantees a separator between the validated folder part and the file name, whatever the
		// validator returns.
		if(!fixedFolder.EndsWith("/")) {
			fixedFolder += "/";
		}

		fixedFolder += CAS3Api.Utils.CreateValidS3FileName(file.Title.Replace(" ", "_"));

		return fixedFolder;
	}

	//-------------------------------------------------------------------
	// OpenFile()
	//-------------------------------------------------------------------
	public WebSessionFile OpenFile(string filename) {
		// Returns the stored object at once (null if the name is unknown or the directory is
		// empty), whether or not its session is loaded. Without a session it joins the get queue
		// once, and the session arrives later through OnGetSessionCompleted. With a session
		// already present, the completed event fires synchronously, inside the lock, before this
		// method returns.
		WebSessionFile file = null;

		lock(_sync) {
			if(_entries.Count == 0) {
				return file;
			}
			
			if(_entries.ContainsKey(filename)) {
				file = _entries[filename] as WebSessionFile;
				if(file.CASession == null) {
					bool exists = false;
					
					foreach (WebSessionFile item in _getQueue) {
						if(item.Filename == filename) {
							exists = true;
							break;
						}
					}
					
					if(!exists) {
						_getQueue.Add(file);
					}
				} else {
					if(OnGetSessionCompleted != null) {
						OnGetSessionCompleted(file);
					}
				}
			}
		}

		return file;
	}

	//-------------------------------------------------------------------
	// ReadFile()
	//-------------------------------------------------------------------
	public WebSessionFile ReadFile(string filename) {
		// Returns a detached WebSessionFile. Folder and file go through their copy constructors,
		// so edits to them do not reach the stored entry, while CASession is the same object as
		// the stored one. Filename and the request state fields keep whatever the parameterless
		// constructor gives them.
		WebSessionFile file = null;

		lock(_sync) {
			if(_entries.Count == 0) {
				return file;
			}
			
			if(_entries.ContainsKey(filename)) {
				WebSessionFile obj = _entries[filename] as WebSessionFile;
				file = new WebSessionFile();

				file.CAFolder = new CAFolder(obj.CAFolder);		// copy - break references
				file.CAFile = new CAFile(obj.CAFile);			// copy - break references
				file.CASession = obj.CASession;					// should be ok as read only.
			}
		}
		
		return file;
	}

	//-------------------------------------------------------------------
	// WriteFile()
	//-------------------------------------------------------------------
	public void WriteFile(WebSessionFile entry) {
		// Entries lacking a folder, file or session are ignored without an event. The entry is not
		// put into Entries here; ProcessRequests adds it through AddFile after both remote steps
		// succeed.
		lock(_sync) {
			// Could check if file and folder already exist, but we don't know filename associated with folder so that is more expensive.
			if(entry.CAFolder != null && entry.CAFile != null && entry.CASession != null) {
				bool exists = false;

				foreach (WebSessionFile item in _updateQueue) {
					if(item.Filename == entry.Filename) {
						exists = true;
						break;
					}
				}

				// Title and Description are taken from the session on every call, even when the
				// filename is already queued, in which case this entry object itself is not
				// queued.
				entry.CAFile.Title = entry.CASession.SessionName;
				entry.CAFile.Description = entry.CASession.SessionDescription;

				if(!exists) {
					_updateQueue.Add(entry);
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// Coroutine version of S3 API Delete()
	// @file - reference to WebSessionFile
	//-------------------------------------------------------------------
	private IEnumerator DeleteObject(WebSessionFile file) {
		// Runs the S3 delete as a nested coroutine and polls it once per frame. It ends in
		// S3RequestComplete either way, and RequestComplete versus RequestCompletedWithErrors
		// tells ProcessRequests which branch to take.
		file.PostState = WebSessionFileState.S3InProgress;

		CAS3Api.Session s3Api = new CAS3Api.Session(_awsSession);
		StartCoroutine(s3Api.Delete(file.CAFile));

		yield return null;

		while(!s3Api.RequestComplete) {
			file.ProgressPost = s3Api.DownloadProgress;

			if(s3Api.ErrorWasThrown) {
				file.ErrorMessage = s3Api.ErrorMessage;
				file.RequestCompletedWithErrors = true;
				file.PostState = WebSessionFileState.S3RequestComplete;

				Debug.Log("Error: " + s3Api.ErrorMessage);
				yield break;
			}
			yield return null;
		}

		// Log success.
		file.RequestComplete = true;
		file.PostState = WebSessionFileState.S3RequestComplete;
	}

	//-------------------------------------------------------------------
	// Coroutine version of S3 API Get()
	// @file - reference to WebSessionFile
	//-------------------------------------------------------------------
	private IEnumerator GetObject(WebSessionFile file) {
		// Works like DeleteObject but raises progress every frame and once more after completion,
		// then turns the response text into a CASession. An empty response, a null deserialization
		// result or an exception each end with RequestCompletedWithErrors and an ErrorMessage;
		// only a non-null session sets RequestComplete.
		file.DownloadState = WebSessionFileState.S3InProgress;

		CAS3Api.Session s3Api = new CAS3Api.Session(_awsSession);
		StartCoroutine(s3Api.Get(file.CAFile));

		yield return null;

		while(!s3Api.RequestComplete) {
			file.ProgressDownload = s3Api.DownloadProgress;
			if(OnGetSessionProgress != null) {
				OnGetSessionProgress(file.Filename, file.ProgressDownload);
			}

			if(s3Api.ErrorWasThrown) {
				file.ErrorMessage = s3Api.ErrorMessage;
				file.RequestCompletedWithErrors = true;
				file.DownloadState = WebSessionFileState.S3RequestComplete;

				Debug.Log("Error: " + s3Api.ErrorMessage);
				yield break;
			}
			yield return null;
		}

		// Log success.
		file.ProgressDownload = s3Api.DownloadProgress;
		if(OnGetSessionProgress != null) {
			OnGetSessionProgress(file.Filename, file.ProgressDownload);
		}

		if(s3Api.RequestComplete) {
			try {
				string sessionDataStr = s3Api.GetResponseXml();
				if(!string.IsNullOrEmpty(sessionDataStr)) {
					file.CASession = CASession.DeserializeStringToCASession(sessionDataStr);
					if(file.CASession != null) {
						file.RequestComplete = true;
					}
					else {
						file.ErrorMessage = "Deserialization failed.";
					}
				} else {
					file.ErrorMessage = "Empty response from S3";
				}
				
				if(!file.RequestComplete){
					file.RequestCompletedWithErrors = true;
				}
			} catch(System.Exception e) {
				file.ErrorMessage = e.Message;
				// The inner exception's message is appended on a new line, so both levels reach
				// the failed event.
				if(e.InnerException != null) {
					file.ErrorMessage += "\n" + e.InnerException.Message;
				}
				file.RequestCompletedWithErrors = true;
			}
		}

		// The get queue watches DownloadState rather than PostState, so this is the line that lets
		// ProcessRequests finish the request.
		file.DownloadState = WebSessionFileState.S3RequestComplete;
	}

	//-------------------------------------------------------------------
	// GetPlayerPrefs()
	//-------------------------------------------------------------------
	private WebSessionDirectoryState GetPlayerPrefs() {
		WebSessionDirectoryState obj = null;
		// The key must match the one written in StorePlayerPrefs.
		string serializedString = PlayerPrefs.GetString("WebSessionDirectoryState");
		
		if(!string.IsNullOrEmpty(serializedString)) {
			obj = WebSessionDirectoryState.Deserialize(serializedString);
		}
		return obj;
	}
	
	//-------------------------------------------------------------------
	// OnDeleteSessionCompletedHandler()
	//-------------------------------------------------------------------
	private void OnDeleteSessionCompletedHandler(string filename) {
		string status = string.Format("File {0} deleted!", filename);
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// OnDeleteSessionFailedHandler()
	//-------------------------------------------------------------------
	private void OnDeleteSessionFailedHandler(string filename, string message) {
		string status = string.Format("File {0} not deleted! Message returned is {1}.", filename, message);
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// OnGetSessionCompletedHandler()
	//-------------------------------------------------------------------
	private void OnGetSessionCompletedHandler(WebSessionFile file) {
		string status = string.Empty;
		
		if(file != null) {
			// Reads CAFolder.Name and CAFile.Title, so a file passed to the completed event needs
			// both set.
			status = string.Format("Folder {0} File {1} retrieved.", file.CAFolder.Name, file.CAFile.Title);

			if(file.CASession != null) {
				Debug.Log("CASession contains: " + CASession.SerializeCASessionToString(file.CASession));
			}
		} else {
			status = "Get Failed. file is null!";
		}
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// OnGetSessionFailedHandler()
	//-------------------------------------------------------------------
	private void OnGetSessionFailedHandler(string filename, string message) {
		string status = string.Format("File {0} not retrieved! Message returned is {1}.", filename, message);
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// OnGetSessionProgressHandler()
	//-------------------------------------------------------------------
	private void OnGetSessionProgressHandler(string filename, float progress) {
		// Turns a 0–1 fraction into a whole percentage; 0.456 gives 45.6, which rounds to 46.
		float val = progress * 100f;
		string status = string.Format("File {0} progress...{1}%", filename, System.Math.Round(val, 0));
	}

	//-------------------------------------------------------------------
	// OnUpdateSessionCompletedHandler()
	//-------------------------------------------------------------------
	private void OnUpdateSessionCompletedHandler(string filename) {
		string status = string.Empty;
		
		// After a successful update, ProcessRequests calls AddFile before raising this event, so
		// the lookup finds the new entry.
		WebSessionFile file = ReadFile(filename);
		if(file != null) {
			status = string.Format("Folder {0} File {1} created.", file.CAFolder.Name, file.CAFile.Title);
		} else {
			status = string.Format("File {0} not found!", filename);
		}
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// OnUpdateSessionFailedHandler()
	//-------------------------------------------------------------------
	private void OnUpdateSessionFailedHandler(string filename, string message) {
		string status = string.Empty;
		
		// On failure the file may not be in Entries, in which case the not-found message is logged
		// with the failure text.
		WebSessionFile file = ReadFile(filename);
		if(file != null) {
			status = string.Format("Folder {0} File {1} create failed. Message is {2}.", file.CAFolder.Name, file.CAFile.Title, message);
		} else {
			status = string.Format("File {0} not found! Message returned is {1}.", filename, message);
		}
		Debug.Log(status);
	}

	//-------------------------------------------------------------------
	// Coroutine version of DrariVo.DeleteFile()
	//-------------------------------------------------------------------
	private IEnumerator NotifyDrariVo_DeleteFile(WebSessionFile file) {
		file.PostState = WebSessionFileState.DrariVoInProgress;
		// The S3 step has already set RequestComplete to true, and ProcessRequests reads it again
		// at DrariVoRequestComplete, so it is cleared here to reflect only this step's result.
		file.RequestComplete = false;

		// Create DeleteFile object and post it
		DrariVo.DeleteFile pg = new DrariVo.DeleteFile(PathManager.use.awsServiceURL, _awsSession.SessionId, _awsSession.SessionToken, file.CAFile.Id);
		StartCoroutine(pg.Post());

		yield return null;
		
		while(!pg.PostComplete) {
			if(pg.ErrorWasThrown) {
				file.ErrorMessage = pg.ErrorMessage;
				file.RequestCompletedWithErrors = true;
				file.PostState = WebSessionFileState.DrariVoRequestComplete;
				
				Debug.Log("Error: " + pg.ErrorMessage);
				yield break;
			}
			yield return null;
		}
		
		EvroNoBase resp = pg.GetResponse();
		// Status 0 counts as success; any other status, or a null response that could not be
		// parsed, ends with errors.
		if(resp != null && resp.Status == 0) {
			file.ErrorMessage = string.Empty;
			file.RequestComplete = true;
		} else if(resp != null) {
			file.ErrorMessage = pg.ErrorMessage;
			file.RequestCompletedWithErrors = true;
			Debug.Log("DrariVo Error: " + resp.Message);
		} else {
			file.ErrorMessage = "DrariVo.DeleteFile() - Unexpected error parsing response.";
			file.RequestCompletedWithErrors = true;
			Debug.Log("DrariVo.DeleteFile() - Unexpected error parsing response.");
		}

		file.PostState = WebSessionFileState.DrariVoRequestComplete;
	}

	//-------------------------------------------------------------------
	// Coroutine version of DrariVo.CreateFileAndFolder()
	//-------------------------------------------------------------------
	private IEnumerator NotifyDrariVo_CreateFile(WebSessionFile file) {
		file.PostState = WebSessionFileState.DrariVoInProgress;
		// The upload step has already set RequestComplete, so it is cleared here for the same
		// reason as in NotifyDrariVo_DeleteFile.
		file.RequestComplete = false;

		// Create CreateFileAndFolder object and post it
		DrariVo.CreateFileAndFolder pg = new DrariVo.CreateFileAndFolder(PathManager.use.awsServiceURL, _awsSession.SessionId, _awsSession.SessionToken, file.CAFolder, file.CAFile);
		StartCoroutine(pg.Post());
		
		yield return null;
		
		while(!pg.PostComplete) {
			if(pg.ErrorWasThrown) {
				file.ErrorMessage = pg.ErrorMessage;
				file.RequestCompletedWithErrors = true;
				file.PostState = WebSessionFileState.DrariVoRequestComplete;

				Debug.Log("Error: " + pg.ErrorMessage);
				yield break;
			}
			yield return null;
		}

		CAFileAndFolder resp = pg.GetResponse();
		if(resp != null && resp.Status == 0) {
			// The Ids and update times assigned by the server are written back onto the entry's
			// folder and file, so the object that AddFile later stores carries them.
			file.CAFolder.Id = resp.FolderId;
			file.CAFolder.UpdateDateTime = resp.FolderUpdateDateTime;
			file.CAFile.Id = resp.FileId;
			file.CAFile.UpdateDateTime = resp.FileUpdateDateTime;
			file.ErrorMessage = string.Empty;
			file.RequestComplete = true;
		} else if(resp != null) {
			file.ErrorMessage = pg.ErrorMessage;
			file.RequestCompletedWithErrors = true;
			Debug.Log("DrariVo Error: " + resp.Message);
		} else {
			file.ErrorMessage = "DrariVo.CreateFileAndFolder() - Unexpected error parsing response.";
			file.RequestCompletedWithErrors = true;
			Debug.Log("DrariVo.CreateFileAndFolder() - Unexpected error parsing response.");
		}

		file.PostState = WebSessionFileState.DrariVoRequestComplete;
	}

	//-------------------------------------------------------------------
	// ProcessFolder()
	//-------------------------------------------------------------------
	private void ProcessFolder(CAFolder folder) {
		// Computes the folder part of the path once, then for each file validates it, appends the
		// validated title, stamps S3Name and IsPublic onto the CAFile itself, and merges a new
		// WebSessionFile into Entries. Callers hold the lock already; AddFile locks the same
		// object again, which a C# lock allows on the same thread. Two files in one folder with
		// the same title map to one key, so the later one is merged into the first.
		string uniqueIdPath = folder.UniqueId;

		// Unlike MakeUniqueFileName, a slash is added even to an empty UniqueId, so "" leads to a
		// path that begins with "/private/" or "/public/".
		if(!uniqueIdPath.EndsWith("/")) {
			uniqueIdPath += "/";
		}

		if(folder.IsPublic == 1) {
			uniqueIdPath += FolderNamePublic;
		} else {
			uniqueIdPath += FolderNamePrivate;
		}

		uniqueIdPath += folder.Name.Replace(" ", "_");		// now filename is the same in all cases in each folder.

		for(int i = 0; i < folder.Files.Count; i++) {
			// Create File Path
			string fixedFolder = CAS3Api.Utils.CreateValidS3FolderName(uniqueIdPath);
			if(!fixedFolder.EndsWith("/")) {
				fixedFolder += "/";
			}
			
			fixedFolder += CAS3Api.Utils.CreateValidS3FileName(folder.Files[i].Title.Replace(" ", "_"));
			
			folder.Files[i].S3Name = fixedFolder;
			folder.Files[i].IsPublic = folder.IsPublic;

			// Add entry to dictionary
			AddFile(new WebSessionFile(fixedFolder, folder, folder.Files[i]));
		}
	}

	//-------------------------------------------------------------------
	// ProcessRequests()
	//-------------------------------------------------------------------
	private void ProcessRequests() 
	{
		// Handles at most one queue per call, in priority order delete, get, update, so a later
		// queue waits until every earlier queue is empty. Within that queue only the head
		// advances, by one state per call. The coroutines move the head through InProgress to a
		// RequestComplete state on their own; a head in S3Start, InProgress or DrariVoStart
		// matches no case and is left alone until its coroutine finishes.
		WebSessionFile item = null;
		
		lock(_sync) {
			//-------------------------------
			// Process Delete queue, if it exists
			// Process items in queue - continue until completed or error reached.
			//-------------------------------
			if(_deleteQueue.Count > 0) {
				item = _deleteQueue[0];					// in place update
				switch(item.PostState) {
				case WebSessionFileState.Idle:
					// Only an Idle head is started, and every path that finishes a request sets it
					// back to Idle, so a file queued again later starts from the beginning.
					item.Initialize();
					item.PostState = WebSessionFileState.S3Start;
					StartCoroutine(DeleteObject(item));
					break;
				case WebSessionFileState.S3RequestComplete:
					if(item.RequestComplete) {
						item.PostState = WebSessionFileState.DrariVoStart;
						StartCoroutine(NotifyDrariVo_DeleteFile(item));
					} else {
						// A failed S3 step ends the request here without contacting DrariVo, and
						// the entry stays in Entries.
						item.PostState = WebSessionFileState.Idle;
						if(OnDeleteSessionFailed != null) {
							OnDeleteSessionFailed(item.Filename, item.ErrorMessage);
						}
						_deleteQueue.RemoveAt(0);		// remove from _deleteQueue since it's now processed
					}
					break;
				case WebSessionFileState.DrariVoRequestComplete:
					item.PostState = WebSessionFileState.Idle;
					if(item.RequestComplete) {
						// The entry leaves the directory only after both the S3 and DrariVo steps
						// succeed.
						_entries.Remove(item.Filename);
						if(OnDeleteSessionCompleted != null) {
							OnDeleteSessionCompleted(item.Filename);
						}
					} else {
						if(OnDeleteSessionFailed != null) {
							OnDeleteSessionFailed(item.Filename, item.ErrorMessage);
						}
					}
					_deleteQueue.RemoveAt(0);		// remove from _deleteQueue since it's now processed
					break;
				}
			}
			//-------------------------------
			// Process Get queue, if it exists
			// Process items in queue - continue until completed or error reached.
			//-------------------------------
			else if(_getQueue.Count > 0) {
				item = _getQueue[0];					// in place update
				switch(item.DownloadState) {
				case WebSessionFileState.Idle:
					item.Initialize();
					item.DownloadState = WebSessionFileState.S3Start;
					StartCoroutine(GetObject(item));
					break;
				case WebSessionFileState.S3RequestComplete:
					// A get has a single remote step, so it is reported and removed as soon as the
					// download finishes, success or not.
					item.DownloadState = WebSessionFileState.Idle;
					if(item.RequestComplete) {
						if(OnGetSessionCompleted != null) {
							OnGetSessionCompleted(item);
						}
					} else {
						if(OnGetSessionFailed != null) {
							OnGetSessionFailed(item.Filename, item.ErrorMessage);
						}

					}
					_getQueue.RemoveAt(0);		// remove from _getQueue since it's now processed
					break;
				}
			}
			//-------------------------------
			// Process Update queue, if it exists
			// Process items in queue - continue until completed or error reached.
			//-------------------------------
			else if(_updateQueue.Count > 0) {
				item = _updateQueue[0];					// in place update
				switch(item.PostState) {
				case WebSessionFileState.Idle:
					item.Initialize();
					item.PostState = WebSessionFileState.S3Start;
					StartCoroutine(SendObject(item));
					break;
				case WebSessionFileState.S3RequestComplete:
					if(item.RequestComplete) {
						item.PostState = WebSessionFileState.DrariVoStart;
						StartCoroutine(NotifyDrariVo_CreateFile(item));
					} else {
						item.PostState = WebSessionFileState.Idle;
						if(OnUpdateSessionFailed != null) {
							OnUpdateSessionFailed(item.Filename, item.ErrorMessage);
						}
						_updateQueue.RemoveAt(0);		// remove from _updateQueue since it's now processed
					}
					break;
				case WebSessionFileState.DrariVoRequestComplete:
					item.PostState = WebSessionFileState.Idle;
					if(item.RequestComplete) {
						// Puts the new or changed file into Entries, merging into an existing
						// entry with the same filename.
						AddFile(item);
						if(OnUpdateSessionCompleted != null) {
							OnUpdateSessionCompleted(item.Filename);
						}
					} else {
						if(OnUpdateSessionFailed != null) {
							OnUpdateSessionFailed(item.Filename, item.ErrorMessage);
						}
					}
					_updateQueue.RemoveAt(0);		// remove from _updateQueue since it's now processed
					break;
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// Coroutine version of S3 API Put()
	// @file - reference to WebSessionFile
	//-------------------------------------------------------------------
	private IEnumerator SendObject(WebSessionFile file) {
		// Serializes before changing state. If that fails, the file jumps straight to
		// S3RequestComplete with errors, which ProcessRequests reports as an update failure
		// without any upload.
		string sessionDataStr = CASession.SerializeCASessionToString(file.CASession);
		if(string.IsNullOrEmpty(sessionDataStr)) {
			file.ErrorMessage = "Serialization failed.";
			file.RequestCompletedWithErrors = true;
			file.PostState = WebSessionFileState.S3RequestComplete;
			yield break;
		}
		
		file.PostState = WebSessionFileState.S3InProgress;
		
		CAS3Api.Session s3Api = new CAS3Api.Session(_awsSession);
		StartCoroutine(s3Api.Post(file.CAFile, sessionDataStr));
		
		yield return null;
		
		while(!s3Api.RequestComplete) {
			file.ProgressPost = s3Api.DownloadProgress;

			if(s3Api.ErrorWasThrown) {
				file.ErrorMessage = s3Api.ErrorMessage;
				file.RequestCompletedWithErrors = true;
				file.PostState = WebSessionFileState.S3RequestComplete;
				
				Debug.Log("Error: " + s3Api.ErrorMessage);
				yield break;
			}
			yield return null;
		}
		
		// Log success.
		file.RequestComplete = true;
		file.PostState = WebSessionFileState.S3RequestComplete;
	}
	
	//-------------------------------------------------------------------
	// StorePlayerPrefs()
	//-------------------------------------------------------------------
	private void StorePlayerPrefs() {
		// Writes only when the state has a non-empty LicenseKey and serializes to a non-empty
		// string; otherwise whatever was stored earlier under the key stays in PlayerPrefs.
		if(_state != null && !string.IsNullOrEmpty(_state.LicenseKey)) {
			string serializedString = WebSessionDirectoryState.Serialize(_state);
			if(!string.IsNullOrEmpty(serializedString)) {
				PlayerPrefs.SetString("WebSessionDirectoryState", serializedString);
			}
		}
	}
}
