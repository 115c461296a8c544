/*
 * Drives the home screen. Start wires the four link buttons to URL openers. SetupInterface
 * refreshes the title, the session buttons and the profile text from the ProductManager and User
 * singletons. It runs in Start, on every OnEnable and whenever the UserCanAccessSessions_Update
 * notification arrives, so the screen follows changes in login or access without being reopened.
 * On first activation Unity calls OnEnable before Start, so the interface is built twice.
 */
using UnityEngine;
using I2.Loc;

public class HomeWindow : MonoBehaviour {

	public UIButton SupportButton;
	public UIButton UserGuideButton;
	public UIButton FeedbackButton;
	public UIButton FacebookButton;
	
	public UIButton OpenSessionButton;
	public UIButton NewSessionButton;
	public UIButton NewSessionButton_CS;
	
	public UIButton SettingsButton;
	
	public UILabel UserProfileDescription;

	public UILabel title;
	
	private void Awake()
	{
		// The notification name matches the private handler UserCanAccessSessions_Update below.
		NotificationCenter.DefaultCenter().AddObserver(this, "UserCanAccessSessions_Update");
	}
	
	
	private void Start()
	{
		// Only these four buttons get click handlers here; the session buttons are only shown,
		// hidden, enabled or disabled by this class.
		UIEventListener.Get(SupportButton.gameObject).onClick += SupportButton_OnClick;
		UIEventListener.Get(UserGuideButton.gameObject).onClick += UserGuideButton_OnClick;
		UIEventListener.Get(FeedbackButton.gameObject).onClick += 	FeedbackButton_OnClick;	
		UIEventListener.Get(FacebookButton.gameObject).onClick += 	FacebookButton_OnClick;
		
		SetupInterface();
	}
	
	

	private void OnEnable()
	{
		SetupInterface();
	}


	
	private void UserCanAccessSessions_Update()
	{
		SetupInterface();
	}
	
	
	private void SetupInterface()
	{
		SetTitle();
		CheckIfButtonsShouldBeEnabled();
		SetupUserProfileText();
	}


	private void SetTitle()
	{
		title.text = ScriptLocalization_CS.Get("Welcome to") + " " + PelteTo.ProductManager.use.homeMenuWelcomeText;
	}
	
	/// <summary>
	/// Exactly one of NewSessionButton and NewSessionButton_CS is shown, and any product other than
	/// ComprehensiveV2 gets NewSessionButton_CS. OpenSessionButton and the shown new-session button
	/// are then enabled or disabled together, following userCanAccessSessions. The hidden button
	/// keeps whatever enabled state it last had.
	/// </summary>
	private void CheckIfButtonsShouldBeEnabled() 
	{
		if(PelteTo.ProductManager.use.product != PelteTo.ProductManager.Product.ComprehensiveV2)
		{
			//V1
			NewSessionButton.gameObject.SetActive(false);
			NewSessionButton_CS.gameObject.SetActive(true);

			if(PelteTo.User.use.userCanAccessSessions)
			{
				SetButtonEnabled(OpenSessionButton, true);
				SetButtonEnabled(NewSessionButton_CS, true);
			}
			else 
			{
				SetButtonEnabled(OpenSessionButton, false);
				SetButtonEnabled(NewSessionButton_CS, false);
			}
		}
		else
		{
			//V2
			NewSessionButton.gameObject.SetActive(true);
			NewSessionButton_CS.gameObject.SetActive(false);

			if(PelteTo.User.use.userCanAccessSessions)
			{
				SetButtonEnabled(OpenSessionButton, true);
				SetButtonEnabled(NewSessionButton, true);
			}
			else 
			{
				SetButtonEnabled(OpenSessionButton, false);
				SetButtonEnabled(NewSessionButton, false);
			}
		}
	}


	/// <summary>
	/// The text depends only on userIsAuthenticated, not on session access.
	/// </summary>
	private void SetupUserProfileText()
	{
		if(PelteTo.User.use.userIsAuthenticated)
		{
			UserProfileDescription.text = ScriptLocalization_CS.Get("Access user information and \nlicensing including purchasing");
		}
		else
		{
			UserProfileDescription.text = ScriptLocalization_CS.Get("Login or Register");
		}
	}


	public void SupportButton_OnClick(GameObject go)
	{
		OpenURL(PelteTo.PathManager.use.supportURL);
	}
	
	public void UserGuideButton_OnClick(GameObject go)
	{
		OpenURL(PelteTo.PathManager.use.userGuideURL);
	}
	
	public void FeedbackButton_OnClick(GameObject go)
	{
		OpenURL(PelteTo.PathManager.use.feedbackURL);
	}

	public void FacebookButton_OnClick(GameObject go)
	{
		OpenURL(PelteTo.PathManager.use.facebookURL);
	}

	/// <summary>
	/// In the web player the link opens in a new browser tab through JavaScript; elsewhere
	/// Application.OpenURL hands it to the system.
	/// </summary>
	private void OpenURL(string url)
	{
		if(Application.isWebPlayer)
		{
			string command = string.Format("window.open('{0}','_blank')", url);
			Application.ExternalEval(command);
		}
		else
		{
			Application.OpenURL(url);
		}
	}



	
	/// <summary>
	/// The UIButton is switched off and also given the Normal or Disabled state, so its colour
	/// matches. The BoxCollider, when present, follows the same state, because NGUI routes clicks
	/// through colliders.
	/// </summary>
	private void SetButtonEnabled(UIButton button, bool state)
	{
		button.enabled = state;
		if(state)
		{
			button.SetState(UIButtonColor.State.Normal, false);
		}
		else
		{
			button.SetState(UIButtonColor.State.Disabled, false);
		}
	
		
		BoxCollider bc = button.GetComponent<BoxCollider>();
		if(bc != null)
		{
			bc.enabled = state;
		}
	}


	public void ExitApplication_ButtonClicked()
	{
        Debug.Log("Exit clicked");
        ApplicationQuitController.use.RequestApplicationQuit();
	}
}
