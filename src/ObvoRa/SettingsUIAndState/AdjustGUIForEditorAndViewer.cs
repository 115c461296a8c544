/*
 * Shows or hides an authoring toolbar, and sets its buttons and title for the hardware platform
 * and product. UpdateUI is the central step. It runs on editor/viewer changes, on sim state
 * changes, once 1.5 seconds after Start, and from the focus menu handler only while that menu
 * fades to hidden. _IAmShown tracks the intended visibility. Showing waits 0.5 seconds, resets
 * alpha to 0 and centers the anchor before fading in. Hiding fades out over 0.5 seconds, then
 * moves the anchor to the bottom right and restores alpha to 1.
 */
using UnityEngine;
using PelteTo;
using ObvoRa;
using FocusPanelLogic;
using I2.Loc;


public class AdjustGUIForEditorAndViewer : MonoBehaviour 
{
	public GameObject moveButton;
	public GameObject panButton;
	public GameObject orbitButton;
	public GameObject zoomButton;
	public UIWidget actionWidget;

	public UILabel guiTitle;
	public UISprite titleImage;
	
	private UIWidget _myWidget;
	private bool _IAmShown;
	
	// Use this for initialization
	void Start () 
	{
		_myWidget = GetComponent<UIWidget>();
		// Starts visible, matching _IAmShown = true. The first UpdateUI in editor mode therefore
		// leaves visibility alone, and in viewer mode it fades the toolbar out.
		_myWidget.alpha = 1f;//initialize to faded in by default.
		_IAmShown = true;
		
		if(FocusMenuManager.use != null)
		{
			FocusMenuManager.use.OnFocusMenuStateChange += HandleOnFocusMenuStateChange;
		}
		ObvoRaSimState.use.OnSimStateChange += HandleSimStateChange;
		ViewerEditorController.use.OnChange += UpdateUI;
		
		Invoke("UpdateUI", 1.5f);
		Invoke("HandleOnFocusMenuStateChange", 1.5f);
		
		
	}
	
	/// <summary>
	/// Each manager is null-checked before unsubscribing. ObvoRaSimState.use returns null once
	/// shutdown has been flagged, instead of creating a new instance.
	/// </summary>
	void OnDestroy()
	{
		if(ViewerEditorController.use != null)
		{
			ViewerEditorController.use.OnChange -= UpdateUI;
		}
		if(FocusMenuManager.use != null)
		{
			FocusMenuManager.use.OnFocusMenuStateChange -= HandleOnFocusMenuStateChange;
		}
		
		if(ObvoRaSimState.use != null)
		{
			ObvoRaSimState.use.OnSimStateChange -= HandleSimStateChange;
		}
	}
	
	void TriggerTweenAlpha()
	{
		// Showing first drops alpha to 0 and recenters the anchor, so the tween fades in from
		// fully transparent.
		if(_IAmShown == true)
		{
			PrepareToShow();
		}
		
		float alphaEnd = 0;
		if(_IAmShown == true) alphaEnd = 1;
		
		TweenAlpha.Begin(gameObject, .5f, alphaEnd);
		
		// FinishHide runs when the 0.5-second fade ends. It moves the anchor to the bottom right
		// and sets alpha back to 1.
		if(_IAmShown == false)
		{
			Invoke("FinishHide", .5f);
		}
	}
	
	void PrepareToShow()
	{
		UIWidget myUIWidgetT = GetComponent<UIWidget>();
		myUIWidgetT.alpha = 0f;
		
		CADisplayAnchor anchor = GetComponent<CADisplayAnchor>();
		anchor.myAnchorPivot = UIWidget.Pivot.Center;
	}
	

	
	void FinishHide()
	{
		CADisplayAnchor anchor = GetComponent<CADisplayAnchor>();
		anchor.myAnchorPivot = UIWidget.Pivot.BottomRight;
		
		UIWidget moverTT = GetComponent<UIWidget>();
		moverTT.alpha = 1f;
	}
	
	
	/// <summary>
	/// Returns early when visibility already matches the mode, meaning shown in editor mode or
	/// hidden in viewer mode. Otherwise UpdateUI runs only while the focus menu state is
	/// fadingToHidden.
	/// </summary>
	void HandleOnFocusMenuStateChange()
	{
		
		if(ViewerEditorController.use.isInEditorMode == true)
		{
			if(_IAmShown == true)
			{//already shown, so don't do anything
				return;
			}
		}
		else
		{//CA is in viewer mode
			if(_IAmShown == false)
			{//already hidden, so don't do anything
				return;
			}
		}
		
		// show after the focus menu has hid
		if(FocusMenuManager.use.state == FocusMenuManager.State.fadingToHidden)
		{
			UpdateUI();
		}
	}
	
	void HandleSimStateChange()
	{
		UpdateUI();
	}
	
	void UpdateUI()
	{
		// zSpace shows only Move and sets the action panel's top anchor to 239. Other platforms
		// show Pan, Orbit and Zoom and use 306.
		if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
		{
			SetButtonActive(panButton, false);
			SetButtonActive(moveButton, true);
			SetButtonActive(orbitButton, false);
			SetButtonActive(zoomButton, false);
			
			UI_RadioButton.SetButtonActive("ActionPanel","Move");
			actionWidget.topAnchor.absolute = 239;
		}
		else//not zSpace
		{
			SetButtonActive(panButton, true);
			SetButtonActive(moveButton, false);
			SetButtonActive(orbitButton, true);
			SetButtonActive(zoomButton, true);
			
			UI_RadioButton.SetButtonActive("ActionPanel","Pan");
			actionWidget.topAnchor.absolute = 306;
		}

		
		bool isVR = (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.VR)? true:false;
		bool iszSpace = (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)? true:false;



		string newTitle = string.Empty;
		
		if(iszSpace)
		{
			newTitle = "zSpace";
		}
		else if(isVR)
		{
			newTitle = "Stereoscopic 3D Author";
		}
		else
		{
			newTitle = ScriptLocalization_CS.Get("Author");
		}
		
		guiTitle.text = newTitle;
		
		// The product checks come before the Zenvilin flag, so QuareRa or CyberMilitaryEngineering
		// keep their own title image even when isZenvilin is set.
		if(ProductManager.use.product == ProductManager.Product.QuareRa)
		{
			titleImage.spriteName = "Title_VELLANEXScience";
		}
		else if(ProductManager.use.product == ProductManager.Product.CyberMilitaryEngineering)
		{
			titleImage.spriteName = "TitleCME";
		}
		else if(ZenvilinManager.isZenvilin)
		{
			titleImage.spriteName = "Title_Zenvilin";
		}
		else//this is VELLANEX, so keep the original title
		{
			titleImage.spriteName = "Title_VELLANEXAnatomy";
		}
		
		//set the visibility of the GUI
		if(ViewerEditorController.use.isInEditorMode == true)
		{
			//must make sure the right one is selected
			string title = "Pan";
			if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
			{
				title = "Move";
			}
			UI_RadioButton.SetButtonActive("ActionPanel", title);
			
			if(_IAmShown == true)
			{
				return;
			}
			
			_IAmShown = true;
			
			// The fade-in is delayed 0.5 seconds, while hiding starts at once.
			Invoke("TriggerTweenAlpha", .5f);
		}
		else
		{
			if(_IAmShown == false)
			{
				return;
			}
			_IAmShown = false;
			TriggerTweenAlpha();
		}
	}
	
	/// <summary>
	/// Hidden buttons stay active but get alpha 0 and a disabled collider, so they neither show nor
	/// take clicks. Showing reactivates the GameObject if needed.
	/// </summary>
	void SetButtonActive(GameObject ButtonGO, bool state)
	{
		UIWidget w = ButtonGO.GetComponent<UIWidget>();
		BoxCollider b = ButtonGO.GetComponent<BoxCollider>();
		
		if(state == true)
		{
			if(ButtonGO.activeSelf == false)
			{
				ButtonGO.SetActive(true);
			}
			w.alpha = 1;
			b.enabled = true;
		}
		else
		{
			w.alpha = 0;
			b.enabled = false;
		}
	}
}
