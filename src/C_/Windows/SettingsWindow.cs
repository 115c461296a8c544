/*
 * Backs the settings window: the editor-mode toggle, three mutually exclusive platform toggles,
 * the local hardware key list and feedback for copying the log. Start wires the click handlers and
 * then runs four steps in order. HandleInitialEditorModeSetting may force the stored CA_EditorMode
 * preference to 0. CheckForStoredValues loads that preference into the toggle and applies it.
 * HandleLocalKeysOutput fills the key list. SetInitialPlatformType selects the toggle that matches
 * ApplicationVariables.hardwarePlatform. Every editor-mode change is written to PlayerPrefs and
 * followed by ObvoRaSimState.ApplyStoredSettings.
 */
using UnityEngine;
using I2.Loc;
using VELLANEX.Security;

public class SettingsWindow : MonoBehaviour 
{

	public UI_ToggleEvent EditorModeToggle;
	
	public UI_ToggleEvent PlatformDesktopToggle;
	public UI_ToggleEvent PlatformVRToggle;
	public UI_ToggleEvent PlatformZSpaceToggle;

	
	public GameObject LocalKeysRootGO;
	
	public UILabel LocalKeysListLabel;
	
	public GameObject logButton;
	public GameObject logFeedback;

	
	void Start()
	{
		UIEventListener.Get(EditorModeToggle.gameObject).onClick += ClickOnEditorModeToggle;

		UIEventListener.Get(PlatformDesktopToggle.gameObject).onClick += ClickOnDesktopPlatform;
		UIEventListener.Get(PlatformVRToggle.gameObject).onClick += ClickOnVRPlatform;
		UIEventListener.Get(PlatformZSpaceToggle.gameObject).onClick += ClickOnZSpacePlatform;

		HandleInitialEditorModeSetting();

		CheckForStoredValues();

		HandleLocalKeysOutput();


		SetInitialPlatformType();
	}
	
	
	
	/// <summary>
	/// Sets the stored editor mode to off when ObvoRaSimState is not authoring and the user is not
	/// authenticated. Off the web it is also set to off when no valid hardware key exists. It never
	/// sets the preference to 1.
	/// </summary>
	private void HandleInitialEditorModeSetting()
	{
		if(PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web)
		{
			if(!PelteTo.User.use.userIsAuthenticated)
			{
				if(!ObvoRa.ObvoRaSimState.use.isAuthoring)
				{
					PlayerPrefs.SetInt("CA_EditorMode", 0);
				}
			}
		}
		else
		{
			if(!PelteTo.User.use.userIsAuthenticated || !PelteTo.LocalKeyController.use.HasValidHardwareKey())
			{
				if(!ObvoRa.ObvoRaSimState.use.isAuthoring)
				{
					PlayerPrefs.SetInt("CA_EditorMode", 0);
				}
			}
		}
	}


	public void CheckForStoredValues()
	{
		// With no stored preference editor mode defaults to on; any stored value other than 1
		// counts as off.
		int authorFlag = 1;
		if(PlayerPrefs.HasKey("CA_EditorMode"))
		{
			authorFlag = PlayerPrefs.GetInt("CA_EditorMode");
		}

		
		if(authorFlag == 1)
		{
			EditorModeToggle.initalState = true;
			EditorModeToggle.ForceToggle(true);
		}
		else
		{
			EditorModeToggle.initalState = false;
			EditorModeToggle.ForceToggle(false);
			
			// With editor mode off and no login, the toggle's SetAllButtonsEnabledState component
			// is told to disable its buttons.
			if(!PelteTo.User.use.userIsAuthenticated)
			{
				SetAllButtonsEnabledState ScriptToDisable = EditorModeToggle.GetComponent<SetAllButtonsEnabledState>();
				
				if(ScriptToDisable != null)
				{
					ScriptToDisable.SetButtonsEnabled(false);
				}
				else
				{
					Debug.LogError("Need to disable author mode, but can't get all buttons");
				}
			}
		}

		while(ObvoRa.ObvoRaSimState.use == null)
		{
			Debug.Log("still null");
		}
		// Calling the click handler with null writes the toggle's state back to CA_EditorMode and
		// applies it, so the sim state matches the toggle at startup.
		ClickOnEditorModeToggle(null);
	}


	/// <summary>
	/// Stores EditorModeToggle.isToggled as 1 or 0 and then asks ObvoRaSimState to apply the stored
	/// settings.
	/// </summary>
	public void ClickOnEditorModeToggle(GameObject go)
	{
		if(EditorModeToggle.isToggled)
		{
			PlayerPrefs.SetInt("CA_EditorMode", 1);
		}
		else
		{
			PlayerPrefs.SetInt("CA_EditorMode", 0);
		}
		
		ObvoRa.ObvoRaSimState.use.ApplyStoredSettings();
	}



	/// <summary>
	/// Any hardware platform other than VR or zSpace, Desktop included, selects the desktop toggle.
	/// </summary>
	private void SetInitialPlatformType()
	{
		if(PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.VR)
		{
			SetToVRPlatform();
		}
		else if(PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
		{
			SetToZSpacePlatform();
		}
		else
		{
			SetToDesktopPlatform();
		}
	}


	/// <summary>
	/// Each handler updates the toggles and then records the choice in
	/// ApplicationVariables.hardwarePlatform, which SetInitialPlatformType reads on the next Start.
	/// </summary>
	public void ClickOnDesktopPlatform(GameObject go)
	{
		SetToDesktopPlatform();
		PelteTo.ApplicationVariables.use.hardwarePlatform = PelteTo.ApplicationVariables.HardwarePlatform.Desktop;
	}
	
	public void ClickOnVRPlatform(GameObject go)
	{
		SetToVRPlatform();
		PelteTo.ApplicationVariables.use.hardwarePlatform = PelteTo.ApplicationVariables.HardwarePlatform.VR;
	}

	public void ClickOnZSpacePlatform(GameObject go)
	{
		SetToZSpacePlatform();
		PelteTo.ApplicationVariables.use.hardwarePlatform = PelteTo.ApplicationVariables.HardwarePlatform.zSpace;
	}
	

	/// <summary>
	/// Each SetTo method sets initalState and forces the current state on all three toggles,
	/// leaving exactly one on.
	/// </summary>
	private void SetToDesktopPlatform()
	{
		PlatformDesktopToggle.initalState = true;
		PlatformVRToggle.initalState = false;
		PlatformZSpaceToggle.initalState = false;
		
		PlatformDesktopToggle.ForceToggle(true);
		PlatformVRToggle.ForceToggle(false);
		PlatformZSpaceToggle.ForceToggle(false);;
	}
	
	private void SetToVRPlatform()
	{
		PlatformDesktopToggle.initalState = false;
		PlatformVRToggle.initalState = true;
		PlatformZSpaceToggle.initalState = false;
		
		PlatformDesktopToggle.ForceToggle(false);
		PlatformVRToggle.ForceToggle(true);
		PlatformZSpaceToggle.ForceToggle(false);;
	}

	private void SetToZSpacePlatform()
	{
		PlatformDesktopToggle.initalState = false;
		PlatformVRToggle.initalState = false;
		PlatformZSpaceToggle.initalState = true;
		
		PlatformDesktopToggle.ForceToggle(false);
		PlatformVRToggle.ForceToggle(false);
		PlatformZSpaceToggle.ForceToggle(true);;
	}


	/// <summary>
	/// Hides the log button and replays the logFeedback alpha tween from its start;
	/// LogFeedbackComplete shows the button again. logFeedback must carry a TweenAlpha.
	/// </summary>
	public void CopyLogToClipboard()
	{
		PelteTo.Log.use.CopyToClipboard();

		logButton.SetActive(false);

		TweenAlpha alpha = logFeedback.GetComponent<TweenAlpha>();
		
		alpha.ResetToBeginning();
		alpha.PlayForward();
	}
	
	public void LogFeedbackComplete()
	{
		logButton.SetActive(true);
	}


	/// <summary>
	/// Uses the same web-or-native split as HomeWindow.OpenURL, with the terms document's address
	/// fixed here.
	/// </summary>
	public void PopUpTerms()
	{
		if(Application.isWebPlayer)
		{
			Application.ExternalEval("window.open('http://play.vendor.example/EULA.pdf','_blank')");
		}
		else
		{
			Application.OpenURL("http://play.vendor.example/EULA.pdf");
		}
	}



	/// <summary>
	/// Hidden on the web. Elsewhere each key in KeyModel.hardwareKeychain gets one line: type name,
	/// a dash, days left and the localized suffix. Two keys give "A - 30 Days Left", a newline,
	/// then "B - 5 Days Left"; an empty keychain shows "None".
	/// </summary>
	private void HandleLocalKeysOutput()
	{
		if(PelteTo.ApplicationVariables.use.osPlatform == PelteTo.ApplicationVariables.OSPlatform.Web)
		{
			LocalKeysRootGO.SetActive(false);
		}
		else
		{
			LocalKeysRootGO.SetActive(true);
			
			LocalKeysListLabel.text = string.Empty;
			
			if(KeyModel.use.hardwareKeychain.Count <= 0)
			{
				LocalKeysListLabel.text = "None";
			}
			else
			{
				int counter = 0;
				foreach(KeyData key in KeyModel.use.hardwareKeychain)
				{
					// counter only decides whether a newline goes before the entry.
					if(counter > 0)
					{
						LocalKeysListLabel.text += "\n";
					}
					
					LocalKeysListLabel.text += key.keyTypeName;
					LocalKeysListLabel.text += " - ";
					LocalKeysListLabel.text += key.GetDaysLeft(); 
					LocalKeysListLabel.text += " " + ScriptLocalization_CS.Get("Days Left");
					
					counter++;
				}
			}
		}
	}
}
