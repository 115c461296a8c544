/*
 * Drives the body-system selection screen of the anatomy builder: nine system toggle buttons whose
 * on/off state is mirrored into static flags on AnatomyBuilderGUIController, plus Go, Next, Start
 * Over and back/breadcrumb widgets. Start, which OnEnable reruns after the first time, picks one
 * of two layouts from IsFirstInBreadCrumbTrail, greys out systems the chosen regions rule out,
 * restores toggles from the flags and posts AnatomyBuilderSelectionUpdated. The
 * ClickAnatomyBuilderSystem, ClickStartOverSystems and ClickSelectAllSystems notifications all end
 * in ClickAnatomyBuilderSystem. That method copies toggle states into the flags, enables the
 * action buttons only while something is selected, and posts the same update.
 * ClickAB_StartWithSystems only resets the shared selection and marks this screen as first in the
 * trail, which takes effect the next time Start runs.
 */
using UnityEngine;

public class AnatomyBuilderSystemsGUIController : MonoBehaviour {
	
	//***********************************************************************
	//					Variables
	//***********************************************************************
	
	
	public UIButton SkeletalSystem;
	/// <summary>
	/// Each of the nine system buttons must carry a UI_ToggleEvent, because Start,
	/// AtLeastOneSystemIsSelected, ClickStartOverSystems and ClickSelectAllSystems call
	/// GetComponent&lt;UI_ToggleEvent&gt;() on them without a null check.
	/// </summary>
	public UIButton MuscularSystem;
	public UIButton NervousSystem;	
	public UIButton CirculatorySystem;
	public UIButton DigestiveSystem;
	public UIButton RespiratorySystem;
	public UIButton UrinarySystem;
	public UIButton LymphaticSystem;
	public UIButton SkinSystem;
	
	
	/// <summary>
	/// BreadCrumbs1 and Back1 belong to the layout where this screen is first in the trail,
	/// BreadCrumbs2 and Back2 to the other one; Start activates exactly one of each pair.
	/// </summary>
	public GameObject BreadCrumbs1;
	public GameObject BreadCrumbs2;
	
	public UIButton Back1;
	public UIButton Back2;
	/// <summary>
	/// Next is shown only in the first-in-trail layout and Go only in the other; both, along with
	/// Start Over, are enabled or disabled through SetButtonEnabled_Multiple.
	/// </summary>
	public UIButton NextButton;
	
	public UIButton GoButton;
	public UIButton StartOverButton;
	
	
	
	/// <summary>
	/// Static, so ClickAB_StartWithSystems can set it before this screen is enabled; it is read
	/// only in Start. False, the default, selects the layout that filters systems by the chosen
	/// regions.
	/// </summary>
	public static bool IsFirstInBreadCrumbTrail = false;
	/// <summary>
	/// Becomes true at the end of the first Start, so OnEnable reruns the layout only on later
	/// activations.
	/// </summary>
	private bool hasBeenSetup = false;
	
	//***********************************************************************
	//					Main Functions
	//***********************************************************************	
    
	void Awake()
	{
		// Each notification name matches a handler method below; OnDestroy removes the same four
		// registrations.
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderSystem");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAB_StartWithSystems");

        NotificationCenter.DefaultCenter().AddObserver(this, "ClickStartOverSystems");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickSelectAllSystems");
	}
	
	void OnDestroy()
	{
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderSystem");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAB_StartWithSystems");

        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickStartOverSystems");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickSelectAllSystems");
	}
	
    void Start()
	{
		//
		//	UpdateUILayout
		//
		if(IsFirstInBreadCrumbTrail)
		{
			BreadCrumbs1.SetActive(true);
			BreadCrumbs2.SetActive(false);
			
			GoButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(true);

			Back1.gameObject.SetActive(true);
			Back2.gameObject.SetActive(false);
			SetButtonEnabled(SkeletalSystem, true);
			SetButtonEnabled(MuscularSystem, true);
			SetButtonEnabled(NervousSystem, true);
			SetButtonEnabled(CirculatorySystem, true);
			SetButtonEnabled(DigestiveSystem, true);
			SetButtonEnabled(RespiratorySystem, true);
			SetButtonEnabled(UrinarySystem, true);
			SetButtonEnabled(LymphaticSystem, true);
			SetButtonEnabled(SkinSystem, true);

		}
		else
		{
			BreadCrumbs1.SetActive(false);
			BreadCrumbs2.SetActive(true);
			
			GoButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(false);
			
			Back1.gameObject.SetActive(false);
			Back2.gameObject.SetActive(true);
			
			
			// This runs before the toggles are restored below because it clears the flag of every
			// system the regions exclude. The restore then shows those systems as off.
			SetSystemsEnabledOrDisabledBasedOnRegions();
		}

		
		//
		//	Reset System settings based on what we've already
		//  got enabled.
		//
		if(AnatomyBuilderGUIController.skeletalSystemEnabled)
		{
			// For each system, both initalState and the live toggle are set from the shared flag,
			// so a screen re-entered through OnEnable shows the selection made earlier.
			SkeletalSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			SkeletalSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			SkeletalSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			SkeletalSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.circulatorySystemEnabled)
		{
			CirculatorySystem.GetComponent<UI_ToggleEvent>().initalState = true;
			CirculatorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			CirculatorySystem.GetComponent<UI_ToggleEvent>().initalState = false;
			CirculatorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.digestiveSystemEnabled)
		{
			DigestiveSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			DigestiveSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			DigestiveSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			DigestiveSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.lympaticSystemEnabled)
		{
			LymphaticSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			LymphaticSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			LymphaticSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			LymphaticSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.muscularSystemEnabled)
		{
			MuscularSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			MuscularSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			MuscularSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			MuscularSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.nervousSystemEnabled)
		{
			NervousSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			NervousSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			NervousSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			NervousSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.respiratorySystemEnabled)
		{
			RespiratorySystem.GetComponent<UI_ToggleEvent>().initalState = true;
			RespiratorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			RespiratorySystem.GetComponent<UI_ToggleEvent>().initalState = false;
			RespiratorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.skinSystemEnabled)
		{
			SkinSystem.GetComponent<UI_ToggleEvent>().initalState = true;
			SkinSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			SkinSystem.GetComponent<UI_ToggleEvent>().initalState = false;
			SkinSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		if(AnatomyBuilderGUIController.urinarySystemEnabled)
		{
			UrinarySystem.GetComponent<UI_ToggleEvent>().initalState = true;
			UrinarySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		}
		else
		{
			UrinarySystem.GetComponent<UI_ToggleEvent>().initalState = false;
			UrinarySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		}
		
		//
		//	UpdateUILayout
		//
		if(AtLeastOneSystemIsSelected())
		{
			// Go, Start Over and Next are usable only while at least one toggle is on; with
			// nothing selected, all three are disabled.
			SetButtonEnabled_Multiple(GoButton, true);
			SetButtonEnabled_Multiple(StartOverButton, true);
			SetButtonEnabled_Multiple(NextButton, true);
		}
		else
		{
			SetButtonEnabled_Multiple(GoButton, false);
			SetButtonEnabled_Multiple(StartOverButton, false);
			SetButtonEnabled_Multiple(NextButton, false);
		}
		
		//
		//	Tell the world we've updated.
		//
		NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
		hasBeenSetup = true;
	}
	
    void OnEnable()
	{
		// Unity calls Start only once per component, so later re-activations call it by hand to
		// rebuild the layout from the shared flags. On the first activation OnEnable runs before
		// Start while hasBeenSetup is still false, so the layout is not built twice.
		if(hasBeenSetup)
		{
			Start();
		}
	}
    
    /// <summary>
    /// Greys out and deselects each system that no currently enabled region contains. Head and
    /// thorax allow every system except urinary, abdomen and pelvis allow every system except
    /// respiratory, and each arm or leg allows only skeletal, muscular, circulatory, nervous,
    /// lymphatic and skin. Example: with only the left arm and pelvis enabled, respiratory is the
    /// one system turned off. With no region enabled, all nine are turned off.
    /// </summary>
    void SetSystemsEnabledOrDisabledBasedOnRegions()
	{
		bool skeletalSystemShouldBeEnabled	    = false;
		bool muscularSystemShouldBeEnabled		= false;
		bool circulatorySystemShouldBeEnabled	= false;
		bool nervousSystemShouldBeEnabled		= false;
		bool digestiveSystemShouldBeEnabled      = false;
		bool urinarySystemShouldBeEnabled        = false;
		bool respiratorySystemShouldBeEnabled    = false;
		bool lymphaticSystemShouldBeEnabled	    = false;
		bool skinSystemShouldBeEnabled			= false;
		
		// Regions only ever set these locals to true, so the results are ORed and the order of the
		// region checks does not matter.
		if(AnatomyBuilderGUIController.GetHeadRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			digestiveSystemShouldBeEnabled      = true;
			respiratorySystemShouldBeEnabled	= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetThoraxRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			digestiveSystemShouldBeEnabled      = true;
			respiratorySystemShouldBeEnabled	= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetAbdomenRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			digestiveSystemShouldBeEnabled      = true;
			urinarySystemShouldBeEnabled        = true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetPelvisRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			digestiveSystemShouldBeEnabled      = true;
			urinarySystemShouldBeEnabled        = true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetLeftArmRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetRightArmRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetLeftLegRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		if(AnatomyBuilderGUIController.GetRightLegRegionEnabled())
		{
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			skinSystemShouldBeEnabled			= true;
		}
		
		//
		//	Actually update the buttons.
		//
		if(skeletalSystemShouldBeEnabled)
		{
			SetButtonEnabled(SkeletalSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.skeletalSystemEnabled = false;
			SetButtonToggleState(SkeletalSystem, false);
			SetButtonEnabled(SkeletalSystem, false);
		}
		
		if(muscularSystemShouldBeEnabled)
		{
			SetButtonEnabled(MuscularSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.muscularSystemEnabled = false;
			SetButtonToggleState(MuscularSystem, false);
			SetButtonEnabled(MuscularSystem, false);
		}
		
		if(nervousSystemShouldBeEnabled)
		{
			SetButtonEnabled(NervousSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.nervousSystemEnabled = false;
			SetButtonToggleState(NervousSystem, false);
			SetButtonEnabled(NervousSystem, false);
		}
		
		if(circulatorySystemShouldBeEnabled)
		{
			SetButtonEnabled(CirculatorySystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.circulatorySystemEnabled = false;
			SetButtonToggleState(CirculatorySystem, false);
			SetButtonEnabled(CirculatorySystem, false);
		}
		
		if(digestiveSystemShouldBeEnabled)
		{
			SetButtonEnabled(DigestiveSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.digestiveSystemEnabled = false;
			SetButtonToggleState(DigestiveSystem, false);
			SetButtonEnabled(DigestiveSystem, false);
		}
		
		if(respiratorySystemShouldBeEnabled)
		{
			SetButtonEnabled(RespiratorySystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.respiratorySystemEnabled = false;
			SetButtonToggleState(RespiratorySystem, false);
			SetButtonEnabled(RespiratorySystem, false);
		}
		
		if(urinarySystemShouldBeEnabled)
		{
			SetButtonEnabled(UrinarySystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.urinarySystemEnabled = false;
			SetButtonToggleState(UrinarySystem, false);
			SetButtonEnabled(UrinarySystem, false);
		}
		
		if(lymphaticSystemShouldBeEnabled)
		{
			SetButtonEnabled(LymphaticSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.lympaticSystemEnabled = false;
			SetButtonToggleState(LymphaticSystem, false);
			SetButtonEnabled(LymphaticSystem, false);
		}
		
		if(skinSystemShouldBeEnabled)
		{
			SetButtonEnabled(SkinSystem, true);
		}
		else
		{
			AnatomyBuilderGUIController.skinSystemEnabled = false;
			SetButtonToggleState(SkinSystem, false);
			SetButtonEnabled(SkinSystem, false);
		}
	}
	
	/// <summary>
	/// Handler for a system toggle change. Since n is never read, ClickStartOverSystems and
	/// ClickSelectAllSystems pass null. It copies each button's isToggled into the matching static
	/// flag on AnatomyBuilderGUIController (for lymphatic this is lympaticSystemEnabled), then
	/// refreshes the action buttons and posts AnatomyBuilderSelectionUpdated.
	/// </summary>
	private void ClickAnatomyBuilderSystem(Notification n)
	{
		bool skeletalSystemShouldBeEnabled	    = false;
		bool muscularSystemShouldBeEnabled		= false;
		bool circulatorySystemShouldBeEnabled	= false;
		bool digestiveSystemShouldBeEnabled	    = false;
		bool lymphaticSystemShouldBeEnabled	    = false;
		bool nervousSystemShouldBeEnabled		= false;
		bool respiratorySystemShouldBeEnabled    = false;
		bool urinarySystemShouldBeEnabled        = false;
		bool skinSystemShouldBeEnabled			= false;
		
		//
		//	Set systems to enabled or disabled.
		//
		if(SkeletalSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			// Every one of the nine flags has both a set branch and a clear branch, so after this
			// method each flag equals its toggle.
			AnatomyBuilderGUIController.skeletalSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	       = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		    = true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	    = true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled		    = true;
		}
		else
		{
			AnatomyBuilderGUIController.skeletalSystemEnabled = false;
		}
		if(MuscularSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.muscularSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	= true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled			= true;
		}
		else
		{
			AnatomyBuilderGUIController.muscularSystemEnabled = false;
		}
		if(CirculatorySystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.circulatorySystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	= true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled			= true;
		}
		else
		{
			AnatomyBuilderGUIController.circulatorySystemEnabled = false;
		}
		if(DigestiveSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.digestiveSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled    = true;
			nervousSystemShouldBeEnabled		= true;
		}
		else
		{
			AnatomyBuilderGUIController.digestiveSystemEnabled = false;
		}	
		
		if(LymphaticSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.lympaticSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	= true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled			= true;
		}
		else
		{
			AnatomyBuilderGUIController.lympaticSystemEnabled = false;
		}
		if(NervousSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.nervousSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	= true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled			= true;
		}
		else
		{
			AnatomyBuilderGUIController.nervousSystemEnabled = false;
		}
		if(RespiratorySystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.respiratorySystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	= true;
			muscularSystemShouldBeEnabled	= true;
            
        }
		else
		{
			AnatomyBuilderGUIController.respiratorySystemEnabled = false;
		}	
		
		if(SkinSystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.skinSystemEnabled = true;
			
			skeletalSystemShouldBeEnabled	    = true;
			muscularSystemShouldBeEnabled		= true;
			circulatorySystemShouldBeEnabled	= true;
			nervousSystemShouldBeEnabled		= true;
			lymphaticSystemShouldBeEnabled	    = true;
			
			respiratorySystemShouldBeEnabled	= true;
			urinarySystemShouldBeEnabled        = true;
			skinSystemShouldBeEnabled			= true;
		}
		else
		{
			AnatomyBuilderGUIController.skinSystemEnabled = false;
		}		
		if(UrinarySystem.GetComponent<UI_ToggleEvent>().isToggled)
		{
			AnatomyBuilderGUIController.urinarySystemEnabled = true;
			
			circulatorySystemShouldBeEnabled    = true;
			digestiveSystemShouldBeEnabled      = true;
		}
		else
		{
			AnatomyBuilderGUIController.urinarySystemEnabled = false;
		}
		
		//
		//	Enable or disable buttons.
		//
		if(AtLeastOneSystemIsSelected())
		{
			// Same rule as in Start: the three action buttons follow AtLeastOneSystemIsSelected,
			// which reads the toggles rather than the flags just written.
			SetButtonEnabled_Multiple(GoButton, true);
			SetButtonEnabled_Multiple(StartOverButton, true);
			SetButtonEnabled_Multiple(NextButton, true);
		}
		else
		{
			SetButtonEnabled_Multiple(GoButton, false);
			SetButtonEnabled_Multiple(StartOverButton, false);
			SetButtonEnabled_Multiple(NextButton, false);
		}
		
		
		//
		//	Tell the world we've updated.
		//
		NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
	}
	
	/// <summary>
	/// Fully enables or disables one system button: the UIButton component, its colour state
	/// (Normal or Disabled) and, when present, its BoxCollider, which NGUI uses for hit testing.
	/// </summary>
	void SetButtonEnabled(UIButton button, bool state)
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
		if(bc != null){bc.enabled = state;}
	}	
	
	/// <summary>
	/// Used for the action buttons. The visual change is delegated to a SetAllButtonsEnabledState
	/// component on the same object when there is one, and the UIButton's own enabled flag is left
	/// untouched; the collider is switched either way.
	/// </summary>
	void SetButtonEnabled_Multiple(UIButton button, bool state)
	{
		SetAllButtonsEnabledState setAllButtonsEnabledState = button.GetComponent<SetAllButtonsEnabledState>();
		if(setAllButtonsEnabledState != null){setAllButtonsEnabledState.SetButtonsEnabled(state);}
		
		BoxCollider bc = button.GetComponent<BoxCollider>();
		if(bc != null){bc.enabled = state;}
	}
    
    /// <summary>
    /// Sets a toggle's on/off state without changing whether the button can be clicked; it does
    /// nothing if the button has no UI_ToggleEvent.
    /// </summary>
    void SetButtonToggleState(UIButton button, bool state)
    {
       
        UI_ToggleEvent toggle = button.GetComponent<UI_ToggleEvent>();
        
        if(toggle != null)
        {
            toggle.ForceToggle(state);
        }
        
    }    
    
	//***********************************************************************
	//					Other Functions
	//***********************************************************************

    void ClickStartOverSystems(Notification n)
    {
        // Start Over clears all nine shared flags and forces every toggle off. It then reuses
        // ClickAnatomyBuilderSystem to re-sync the flags, disable Go, Start Over and Next, and
        // post the selection update. Enable states set by the region filter are kept.
        AnatomyBuilderGUIController.skeletalSystemEnabled    = false;
        AnatomyBuilderGUIController.muscularSystemEnabled	= false;
        AnatomyBuilderGUIController.circulatorySystemEnabled = false;
        AnatomyBuilderGUIController.nervousSystemEnabled	= false;
        AnatomyBuilderGUIController.digestiveSystemEnabled   = false;
        AnatomyBuilderGUIController.respiratorySystemEnabled = false;
        AnatomyBuilderGUIController.urinarySystemEnabled     = false;
        AnatomyBuilderGUIController.lympaticSystemEnabled    = false;
        AnatomyBuilderGUIController.skinSystemEnabled		= false;
        
        SkeletalSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		MuscularSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		CirculatorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		NervousSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		DigestiveSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		RespiratorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		UrinarySystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		LymphaticSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		SkinSystem.GetComponent<UI_ToggleEvent>().ForceToggle(false);
		
        ClickAnatomyBuilderSystem(null);
    }
    
    void ClickSelectAllSystems(Notification n)
    {
		// Select All mirrors Start Over with true. Every flag and toggle is switched on, whether
		// or not its button is enabled, and the final ClickAnatomyBuilderSystem call keeps all
		// flags true and enables the action buttons.
		AnatomyBuilderGUIController.skeletalSystemEnabled    = true;
        AnatomyBuilderGUIController.muscularSystemEnabled	= true;
        AnatomyBuilderGUIController.circulatorySystemEnabled = true;
        AnatomyBuilderGUIController.nervousSystemEnabled	= true;
        AnatomyBuilderGUIController.digestiveSystemEnabled   = true;
        AnatomyBuilderGUIController.respiratorySystemEnabled = true;
        AnatomyBuilderGUIController.urinarySystemEnabled     = true;
        AnatomyBuilderGUIController.lympaticSystemEnabled    = true;
        AnatomyBuilderGUIController.skinSystemEnabled		= true;
		
		SkeletalSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		MuscularSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		CirculatorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		NervousSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		DigestiveSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		RespiratorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		UrinarySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		LymphaticSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		SkinSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
		
        ClickAnatomyBuilderSystem(null);
    }
	
	/// <summary>
	/// Returns true when any of the nine toggles is on. It reads UI_ToggleEvent.isToggled, not the
	/// shared flags, so it reflects the buttons even before ClickAnatomyBuilderSystem has copied
	/// them.
	/// </summary>
	bool AtLeastOneSystemIsSelected()
	{
		UI_ToggleEvent ToggleSkeletal	    = SkeletalSystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleMuscular		= MuscularSystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleNervous		= NervousSystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleCirculatory	= CirculatorySystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleDigestivel	    = DigestiveSystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleRespiratory	= RespiratorySystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleUrinary		= UrinarySystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleLymphatic		= LymphaticSystem.GetComponent<UI_ToggleEvent>();
		UI_ToggleEvent ToggleSkin			= SkinSystem.GetComponent<UI_ToggleEvent>();
		
		if(ToggleSkeletal.isToggled

            || ToggleNervous.isToggled
            || ToggleMuscular.isToggled
			|| ToggleCirculatory.isToggled
			|| ToggleDigestivel.isToggled
			|| ToggleRespiratory.isToggled
			|| ToggleUrinary.isToggled

            || ToggleLymphatic.isToggled
			|| ToggleSkin.isToggled
            
           )
		{
			return true;
		}
		
		return false;
	}
    
	/// <summary>
	/// Entry point when the builder starts on this screen. It wipes both the region and the system
	/// selections, marks this screen first in the trail and the regions screen second. It changes
	/// no widgets itself; the new layout appears when Start next runs.
	/// </summary>
	private void ClickAB_StartWithSystems(Notification n)
	{
		//
		//	Clear all our settings.
		//
		AnatomyBuilderGUIController.ClearRegions();
		AnatomyBuilderGUIController.ClearSystems();
		
		//
		//	We're first in the breadcrumbs.
		//
		IsFirstInBreadCrumbTrail = true;
		AnatomyBuilderRegionsGUIController.IsFirstInBreadCrumbTrail = false;
	}
    
}
