/*
 * Drives a panel for opening a saved session: it picks which tab (user, caDefault, zenvilin,
 * local) shows first, greys out or hides tabs that cannot be used, and loads a session from a
 * bundled resource, a streamed URL or a web session directory. The state property raises
 * OnPanelChange, and HandleOnPanelChange copies each tab state into the static savedState, so
 * later panel instances reopen on the last tab chosen. A web load shows the spinner and subscribes
 * to the directory's completed and failed events; each handler removes both subscriptions.
 */
using UnityEngine;
using System.Collections;

public class OpenSession_PanelManager : MonoBehaviour {
    
	//	State:
	public enum State{user, caDefault, zenvilin, local, spinner, fail}
	 
	State _state = State.local;
	/// <summary>
	/// Static, so it is shared by every instance and kept after this one is destroyed; it holds
	/// only tab states, never spinner or fail.
	/// </summary>
	static State savedState = State.local;
	public State state
	{
		get{
			return _state;
		}
		set{
			// Assigning the current value again raises no event.
			if(value != _state){
				_state = value;
				if(OnPanelChange != null) OnPanelChange();
			}
		}
	}

	//	Event Declaration:
	public event System.Action OnPanelChange;
	
	//	Button Declaration:
	public UIButton localSessionsButton;
    public UIButton userSessionsButtion;
    public UIButton defaultSessionsButton;
    public UIButton zenvilinSessionsButton;

	
	//	Singleton Declaration:
	public static OpenSession_PanelManager use;
	
	//=====================

	private void Awake () 
	{
		use = this;
	}

    //=====================

    // Use this for initialization
    void Start () {
        // The initial saved state must be decided before SetupButtonsAndState may override it and
        // assign it. The handler is hooked only after that first assignment.
        FigureOutInitialPanel();
        SetupButtonsAndState();

        // Hook the panel change event to a handler
        OnPanelChange += HandleOnPanelChange;
    }

    //=====================

    void OnDestroy() {
        OnPanelChange -= HandleOnPanelChange;
    }

    //=====================

    private static bool setupInitialPanel = false;  //  only do this once.
    /// <summary>
    /// The static flag means only the first instance decides the start tab; later instances reuse
    /// whatever savedState holds. In the OSX editor the choice is user if any web session file
    /// exists, else caDefault; on every other platform it is local.
    /// </summary>
    private void FigureOutInitialPanel()
    {
        if (!setupInitialPanel)
        {
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                if (UserHasWebSessions())
                {
                    savedState = State.user;
                }
                else
                {

                    savedState = State.caDefault;
                }
            }
            else {
                savedState = State.local;
            }
            setupInitialPanel = true;
        }
    }

    //=====================

    private void SetupButtonsAndState() {
        // In the OSX editor only the local tab is disabled and the user check is skipped.
        // Elsewhere an unauthenticated user or one without cloud access loses the user tab, and a
        // saved user tab falls back to local.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            DisableIconButton(localSessionsButton);
        }
        else if (!PelteTo.User.use.userIsAuthenticated || !PelteTo.User.use.userCanAccessCloudSessions)
        {
            DisableIconButton(userSessionsButtion);
            if (savedState == State.user)
            {
                savedState = State.local;
            }
        }

        // The default tab is hidden outright, not greyed, when there are no default sessions.
        defaultSessionsButton.gameObject.SetActive ( DefaultSessionController.use.hasDefaultSessions ) ;
        state = savedState;
    }

    //=====================

    private State preSpinnerState;
    private void ShowSpinner() {
        // Kept so the completion handlers can return to the tab that started the load.
        preSpinnerState = state;
        state = State.spinner;
    }

    //=====================

    private void ShowFail()
    {
        state = State.fail;
    }

    //========================
    // send message from OnClick in state view for Fail Panel group
    public void OnFailClose()
    {
        // Leaves the fail view for the last remembered tab, not for preSpinnerState.
        state = savedState;
    }

    //==================

    //==================

    public void GetStreamingSession(string pathAndFileName)
    {
        // A missing resource gives null and the fail view. Otherwise the session can only be saved
        // with Save As, not saved in place.
        TextAsset textAsset = (TextAsset)Resources.Load(pathAndFileName);
        if (textAsset == null)
        {
            ShowFail();
            return;
        }
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
        PelteTo.SessionManager.use.ApplySessionString(textAsset.text);
        PelteTo.SessionManager.use.sessionCanBeSaved = false;
        PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
        FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
    }

    //==================

    //==================

    public void GetS3Session(CAFile caFile)
    {
        ShowSpinner();

        // tweak owner ID owner registers as....
        WebSessionDirectory.Instance.OnGetSessionCompleted += this.OnGetSessionCompleted;
		WebSessionDirectory.Instance.OnGetSessionFailed += this.OnGetSessionFailed;
		
		CAFolder currentFolder = PelteTo.SessionManager.use.currentFolder; 
		
        // The current folder is stamped with the AWS session's user IDs before the file entry is
        // created from it.
        currentFolder.UserId = WebSessionDirectory.Instance.AWSSession.UserId;
		currentFolder.UniqueId = WebSessionDirectory.Instance.AWSSession.FederatedUserId;
				
		WebSessionFile ourFile = WebSessionDirectory.Instance.CreateFile(currentFolder, caFile);
        ourFile.CASession = null;		//	added to generate correct loading the origninal lastsave
        WebSessionDirectory.Instance.AddFile(ourFile);
        WebSessionDirectory.Instance.OpenFile(caFile.S3Name);
    }
	
	//==================

	private void OnGetSessionFailed(string filename,string message)
	{
		Debug.Log("failed! " + message);
		
		ShowFail();
		
		WebSessionDirectory.Instance.OnGetSessionCompleted -= this.OnGetSessionCompleted;
		WebSessionDirectory.Instance.OnGetSessionFailed -= this.OnGetSessionFailed;
	}

    //==================

    private void OnGetSessionCompleted(WebSessionFile file)
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "HideFileBrowserSpinner");

        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
        PelteTo.SessionManager.use.ApplySessionString(file.CASession.Content, true, true, file.CAFile.S3Name);
        PelteTo.SessionManager.use.currentSessionTitle = file.CAFile.Title;
        PelteTo.SessionManager.use.currentSessionDiscription = file.CAFile.Description;
        PelteTo.SessionManager.use.sessionCanBeSaved = true;
        PelteTo.SessionManager.use.sessionCanBeSavedAs = true;
        FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
        WebSessionDirectory.Instance.OnGetSessionCompleted -= this.OnGetSessionCompleted;
		WebSessionDirectory.Instance.OnGetSessionFailed -= this.OnGetSessionFailed;
        // Returns to the tab that was active before ShowSpinner.
        state = preSpinnerState;

    }

    //==================
    private IEnumerator DoGetStreamingSession(string fullPath)
    {
        // Must run as a coroutine: the request is polled once per frame until done. On error the
        // fail view is shown. On success the loaded session can be neither saved nor saved as.
        WWW www = new WWW(fullPath); //wrap your URL or your local file URI in the www class

        Debug.Log(fullPath);
        while (!www.isDone)
        {
			yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {

            ShowFail();
            // handle the error scenario
            Debug.Log(www.error);
            yield break;
        }
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
        PelteTo.SessionManager.use.ApplySessionString(www.text);
        PelteTo.SessionManager.use.sessionCanBeSaved = false;
        PelteTo.SessionManager.use.sessionCanBeSavedAs = false;
        FocusPanelLogic.FocusMenuManager.use.HideFocusPanel();
        // Restores preSpinnerState even though this method never calls ShowSpinner itself.
        state = preSpinnerState;
    }

    //==================

    private void HandleOnPanelChange() {
        // Spinner and fail are deliberately not copied, so OnFailClose can return to a real tab.
        if (state == State.user) {
            savedState = State.user;
        }
        else if (state == State.caDefault) {
            savedState = State.caDefault;
        }
        else if (state == State.zenvilin) {
            savedState = State.zenvilin;
        }
        else if (state == State.local) {
            savedState = State.local;
        }
    }

    //==================

    private bool UserHasWebSessions() {
        // Sums the files across all folders. For example, folders holding 0 and 3 files give a
        // count of 3, so the result is true. No folders, or only empty folders, give false.
        EvroNo saveFile = WebSessionDirectory.Instance.AWSSession.Content;

        if (saveFile.Folders.Count >= 1)
        {
			int count = 0;
			foreach (CAFolder theFolder in saveFile.Folders)
			{
				count += theFolder.Files.Count;
			}

		    if (count >= 1)
			{
				return true;
			}
			else
			{
				return false;
			}

        }
		else
		{
			return false;
		}
	}

    //==================

    private void DisableIconButton(UIButton button)
    {
        // Expects a child named "Icon" carrying a UISprite. The button and widget are disabled and
        // the icon is tinted grey at alpha 0.25.
        UIWidget widge = button.GetComponent<UIWidget>();
        Transform imageT = button.transform.Find("Icon");
        UISprite sprite = imageT.GetComponent<UISprite>();
        Color spriteColor;

        // set that puppy off, and grey it out.
        button.enabled = false;
        widge.enabled = false;
        spriteColor = Color.gray;
        spriteColor.a = 0.25f;
        sprite.color = spriteColor;
    }
}
