/*
 * Runs the anatomy builder's body-region selection screen: eight region toggles, with each on/off
 * state copied into a static flag on AnatomyBuilderGUIController, plus breadcrumb and navigation
 * buttons. Start picks which breadcrumb, back, next and go objects to show from
 * IsFirstInBreadCrumbTrail. When regions follow the systems screen, it first disables regions that
 * no chosen system covers. It then restores the toggles from the shared flags and enables Go,
 * Start Over and Next when a region is on. Clicks arrive as NotificationCenter notifications; each
 * handler writes the toggle states back to the flags and posts AnatomyBuilderSelectionUpdated.
 */
using UnityEngine;

public class AnatomyBuilderRegionsGUIController : MonoBehaviour
{
    /// <summary>
    /// Shown when this screen is first in the trail; BreadCrumbs2 is shown instead when regions
    /// follow the systems screen.
    /// </summary>
    public GameObject BreadCrumbs1;
	public GameObject BreadCrumbs2;
	/// <summary>
	/// BackButton1 and NextButton belong to the first-in-trail layout, while BackButton2 and
	/// GoButton belong to the second-in-trail layout; Start activates one pair and hides the other.
	/// </summary>
	public UIButton BackButton1;
	public UIButton BackButton2;
	public UIButton NextButton;
	public UIButton GoButton;
	public UIButton StartOverButton;
    public UIButton SelectAllButton;


	// Setup Touches
	public UI_ToggleEvent HeadRegion;
	/// <summary>
	/// Each region toggle must share its GameObject with a UIButton, because
	/// GetComponent&lt;UIButton&gt;() on every toggle is passed straight into SetButtonEnabled,
	/// which dereferences it without a null check.
	/// </summary>
	public UI_ToggleEvent ThoraxRegion;
	public UI_ToggleEvent AbdomenRegion;
	public UI_ToggleEvent PelvisRegion;
	public UI_ToggleEvent LeftArmRegion;
	public UI_ToggleEvent RightArmRegion;
	public UI_ToggleEvent LeftLegRegion;
	public UI_ToggleEvent RightLegRegion;

	// Is this view first in the touch path or was it clicked on from the systems menu
	public static bool IsFirstInBreadCrumbTrail = true;

	/// <summary>
	/// Set at the end of Start. Unity calls OnEnable before the first Start, so this flag keeps
	/// that first OnEnable from running the setup early; later enables re-run Start.
	/// </summary>
	private bool hasBeenSetup = false;
	
	/// <summary>
	/// The four notification names match the handler methods below, and OnDestroy removes the same
	/// four, so a new notification must be added in both places.
	/// </summary>
	void Awake ()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderRegion");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickAB_StartWithRegions");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickStartOverRegions");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickSelectAllRegions");
	}
	
	/// <summary>
	/// Mirrors the registrations in Awake one for one.
	/// </summary>
	void OnDestroy()
	{	
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderRegion");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAB_StartWithRegions");
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickStartOverRegions");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickSelectAllRegions");
	}
	
	// Use this for initialization
	void Start ()
	{
		// This static flag is read each time Start runs, so a change made by
		// ClickAB_StartWithRegions or elsewhere takes effect the next time this screen is enabled.
		if(IsFirstInBreadCrumbTrail == true)
		{
			BreadCrumbs1.SetActive(true);
			BreadCrumbs2.SetActive(false);
			GoButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(true);
			BackButton1.gameObject.SetActive(true);
			BackButton2.gameObject.SetActive(false);
			// All eight region buttons are re-enabled here, undoing any disabled state left behind
			// by an earlier pass through the systems-first branch.
			SetButtonEnabled(HeadRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(ThoraxRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(AbdomenRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(PelvisRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(LeftArmRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(RightArmRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(LeftLegRegion.GetComponent<UIButton>(), true);
			SetButtonEnabled(RightLegRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			// Second-in-trail layout, where the systems screen was visited first.
			BreadCrumbs1.SetActive(false);
			BreadCrumbs2.SetActive(true);
			GoButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(false);
			BackButton1.gameObject.SetActive(false);
			BackButton2.gameObject.SetActive(true);
			
			// The systems menu has been clicked before the regions menu so 
			// we need to check what systems are enabled and that affects which 
			// regions are enabled or disabled.
			SetRegionsEnabledOrDisabledBasedOnSystems();			
		}
		
		// Update the button state depending on what was last stored in the AnatomyBuilderGUIController script. Set the toggle event also.
		if(AnatomyBuilderGUIController.headRegionEnabled == true)
		{
			// In the systems-first branch, SetRegionsEnabledOrDisabledBasedOnSystems has already
			// cleared the flags of uncovered regions. This restore therefore forces those toggles
			// off instead of re-selecting them. The same initalState-plus-ForceToggle pair repeats
			// for all eight regions.
			HeadRegion.initalState = true;
			HeadRegion.ForceToggle(true);
		}
		else
		{
			HeadRegion.initalState = false;
			HeadRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.thoraxRegionEnabled == true)
		{
			ThoraxRegion.initalState = true;
			ThoraxRegion.ForceToggle(true);
		}
		else
		{
			ThoraxRegion.initalState = false;
			ThoraxRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.abdomenRegionEnabled == true)
		{
			AbdomenRegion.initalState = true;
			AbdomenRegion.ForceToggle(true);
		}
		else
		{
			AbdomenRegion.initalState = false;
			AbdomenRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.pelvisRegionEnabled == true)
		{
			PelvisRegion.initalState = true;
			PelvisRegion.ForceToggle(true);
		}
		else
		{
			PelvisRegion.initalState = false;
			PelvisRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.leftArmRegionEnabled == true)
		{
			LeftArmRegion.initalState = true;
			LeftArmRegion.ForceToggle(true);
		}
		else
		{
			LeftArmRegion.initalState = false;
			LeftArmRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.rightArmRegionEnabled == true)
		{
			RightArmRegion.initalState = true;
			RightArmRegion.ForceToggle(true);
		}
		else
		{
			RightArmRegion.initalState = false;
			RightArmRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.leftLegRegionEnabled == true)
		{
			LeftLegRegion.initalState = true;
			LeftLegRegion.ForceToggle(true);
		}
		else
		{
			LeftLegRegion.initalState = false;
			LeftLegRegion.ForceToggle(false);
		}
		
		if(AnatomyBuilderGUIController.rightLegRegionEnabled == true)
		{
			RightLegRegion.initalState = true;
			RightLegRegion.ForceToggle(true);
		}
		else
		{
			RightLegRegion.initalState = false;
			RightLegRegion.ForceToggle(false);
		}
		
		// Go, StartOver and Next are only active if at least one touch has been selected.
		if(AtLeastOneRegionIsSelected() == true)
		{
			// Navigation buttons go through the _Multiple variant, which hands their visuals to a
			// SetAllButtonsEnabledState component, not to the UIButton state used for region
			// buttons.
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

		// Notify to update the AnatomyBuilderGUIController script
		NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
		
		// Marks the first setup as done, so OnEnable may re-run Start from now on.
		hasBeenSetup = true;
	}

    /// <summary>
    /// Re-running the whole of Start refreshes the layout, region availability and toggles from the
    /// shared flags each time the object is re-enabled, and posts AnatomyBuilderSelectionUpdated
    /// again.
    /// </summary>
    void OnEnable()
    {
        if(hasBeenSetup)
        {
            Start();
        }
    }

	/// <summary>
	/// Works out which regions any enabled system reaches and disables the rest. For example, with
	/// only Respiratory and Urinary on, head and thorax (Respiratory) plus abdomen and pelvis
	/// (Urinary) stay enabled. Both arms and both legs are disabled, their toggles are forced off
	/// and their shared flags are cleared. With no system enabled, all eight regions end up
	/// disabled and cleared.
	/// </summary>
	void SetRegionsEnabledOrDisabledBasedOnSystems ()
	{
		// Every region starts unavailable, and each system check below can only set entries to
		// true, so the result is the union of what the enabled systems cover.
		bool newHeadStateEnabled = false;
		bool newThoraxStateEnabled = false;
		bool newAbdomenStateEnabled = false;
		bool newPelvisStateEnabled = false;
		bool newLeftArmEnabled = false;
		bool newRightArmEnabled = false;
		bool newLeftLegEnabled = false;
		bool newRightLegEnabled = false;

		if(AnatomyBuilderGUIController.GetSkeletalSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetMuscularSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetCirculatorySystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		// Digestive reaches head through pelvis but no limbs, unlike the full-body systems above
		// it.
		if(AnatomyBuilderGUIController.GetDigestiveSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetLympaticSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetNervousSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetRespiratorySystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetSkinSystemEnabled () == true)
		{
			newHeadStateEnabled = true;
			newThoraxStateEnabled = true;
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
			newLeftArmEnabled = true;
			newRightArmEnabled = true;
			newLeftLegEnabled = true;
			newRightLegEnabled = true;
		}

		if(AnatomyBuilderGUIController.GetUrinarySystemEnabled () == true)
		{
			newAbdomenStateEnabled = true;
			newPelvisStateEnabled = true;
		}
		
		// Setup the UI to reflect this
		if(newHeadStateEnabled == true)
		{
			// Enabling a region only makes it clickable again; its toggle and shared flag keep
			// their existing values.
			SetButtonEnabled(HeadRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			// Disabling clears the shared flag, forces the toggle off and then greys the button
			// out, so an unavailable region cannot stay selected.
			AnatomyBuilderGUIController.headRegionEnabled = false;
			SetButtonToggleState(HeadRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(HeadRegion.GetComponent<UIButton>(), false);
		}

		if(newThoraxStateEnabled == true)
		{
			SetButtonEnabled(ThoraxRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.thoraxRegionEnabled = false;
			SetButtonToggleState(ThoraxRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(ThoraxRegion.GetComponent<UIButton>(), false);
		}

		if(newAbdomenStateEnabled == true)
		{
			SetButtonEnabled(AbdomenRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.abdomenRegionEnabled = false;
			SetButtonToggleState(AbdomenRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(AbdomenRegion.GetComponent<UIButton>(), false);
		}
		
		if(newPelvisStateEnabled == true)
		{
			SetButtonEnabled(PelvisRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.pelvisRegionEnabled = false;
			SetButtonToggleState(PelvisRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(PelvisRegion.GetComponent<UIButton>(), false);
		}
		
		if(newLeftArmEnabled == true)
		{
			SetButtonEnabled(LeftArmRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.leftArmRegionEnabled = false;
			SetButtonToggleState(LeftArmRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(LeftArmRegion.GetComponent<UIButton>(), false);
		}
		
		if(newRightArmEnabled == true)
		{
			SetButtonEnabled(RightArmRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.rightArmRegionEnabled = false;
			SetButtonToggleState(RightArmRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(RightArmRegion.GetComponent<UIButton>(), false);
		}
		
		if(newLeftLegEnabled == true)
		{
			SetButtonEnabled(LeftLegRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.leftLegRegionEnabled = false;
			SetButtonToggleState(LeftLegRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(LeftLegRegion.GetComponent<UIButton>(), false);
		}
		
		if(newRightLegEnabled == true)
		{
			SetButtonEnabled(RightLegRegion.GetComponent<UIButton>(), true);
		}
		else
		{
			AnatomyBuilderGUIController.rightLegRegionEnabled = false;
			SetButtonToggleState(RightLegRegion.GetComponent<UIButton>(), false);
			SetButtonEnabled(RightLegRegion.GetComponent<UIButton>(), false);
		}
	}
		
	/// <summary>
	/// Reads all eight toggles rather than the one clicked, so the notification argument is
	/// ignored. This lets ClickStartOverRegions and ClickSelectAllRegions call it with null to
	/// re-sync the flags, refresh the navigation buttons and post the update.
	/// </summary>
	void ClickAnatomyBuilderRegion (Notification n)
	{	
		// Setup the selected selected appropriately
		if(HeadRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.headRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.headRegionEnabled = false;
		}
		
		if(ThoraxRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.thoraxRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.thoraxRegionEnabled =false;
		}
		
		if(AbdomenRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.abdomenRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.abdomenRegionEnabled = false;
		}
		
		if(PelvisRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.pelvisRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.pelvisRegionEnabled = false;
		}
		
		if(LeftArmRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.leftArmRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.leftArmRegionEnabled = false;
		}
		
		if(RightArmRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.rightArmRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.rightArmRegionEnabled = false;
		}
		
		if(LeftLegRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.leftLegRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.leftLegRegionEnabled = false;
		}
		
		if(RightLegRegion.isToggled == true)
		{
			AnatomyBuilderGUIController.rightLegRegionEnabled = true;
		}
		else
		{
			AnatomyBuilderGUIController.rightLegRegionEnabled = false;
		}
		
		// Go, StartOver and Next are only active if at least one region has been selected.
		if(AtLeastOneRegionIsSelected() == true)
		{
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

		// Notify to update the AnatomyBuilderGUIController script
		NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
	}

	/// <summary>
	/// Clears every shared flag and toggle, then reuses the click handler. Because nothing is on
	/// afterwards, Go, Start Over and Next end up disabled. The enabled or disabled state of the
	/// region buttons is left as it was.
	/// </summary>
	void ClickStartOverRegions (Notification n)
	{		
		AnatomyBuilderGUIController.headRegionEnabled = false;
		AnatomyBuilderGUIController.thoraxRegionEnabled = false;
		AnatomyBuilderGUIController.abdomenRegionEnabled = false;
		AnatomyBuilderGUIController.pelvisRegionEnabled = false;
		AnatomyBuilderGUIController.leftArmRegionEnabled = false;
		AnatomyBuilderGUIController.rightArmRegionEnabled = false;
		AnatomyBuilderGUIController.leftLegRegionEnabled = false;
		AnatomyBuilderGUIController.rightLegRegionEnabled = false;
		
		HeadRegion.ForceToggle(false);
		ThoraxRegion.ForceToggle(false);
		AbdomenRegion.ForceToggle(false);
		PelvisRegion.ForceToggle(false);
		LeftArmRegion.ForceToggle(false);
		RightArmRegion.ForceToggle(false);
		LeftLegRegion.ForceToggle(false);
		RightLegRegion.ForceToggle(false);
		
		ClickAnatomyBuilderRegion(null);
	}

    /// <summary>
    /// Sets flags and toggles on, then runs the click handler, which rewrites the flags from what
    /// the toggles report. The final flags therefore match the toggle components.
    /// </summary>
    void ClickSelectAllRegions(Notification n)
    {
        AnatomyBuilderGUIController.headRegionEnabled = true;
        AnatomyBuilderGUIController.thoraxRegionEnabled = true;
        AnatomyBuilderGUIController.abdomenRegionEnabled = true;
        AnatomyBuilderGUIController.pelvisRegionEnabled = true;
        AnatomyBuilderGUIController.leftArmRegionEnabled = true;
        AnatomyBuilderGUIController.rightArmRegionEnabled = true;
        AnatomyBuilderGUIController.leftLegRegionEnabled = true;
        AnatomyBuilderGUIController.rightLegRegionEnabled = true;
      

        HeadRegion.ForceToggle(true);
        ThoraxRegion.ForceToggle(true);
        AbdomenRegion.ForceToggle(true);
        PelvisRegion.ForceToggle(true);
        LeftArmRegion.ForceToggle(true);
        RightArmRegion.ForceToggle(true);
        LeftLegRegion.ForceToggle(true);
        RightLegRegion.ForceToggle(true);

        ClickAnatomyBuilderRegion(null);
    }
	
	/// <summary>
	/// Switches the UIButton component, sets its visual state to Normal or Disabled without the
	/// last argument's effect, and switches the BoxCollider with it when one is present. Without a
	/// collider, only the component and visuals change.
	/// </summary>
	void SetButtonEnabled (UIButton button, bool state)
	{
		button.enabled = state;
		
		if(state == true)
		{
			button.SetState (UIButtonColor.State.Normal, false);
		}
		else
		{
			button.SetState (UIButtonColor.State.Disabled, false);
		}
		
		BoxCollider boxCollider = button.GetComponent<BoxCollider>();
		
		if(boxCollider != null)
		{
			boxCollider.enabled = state;
		}
	}
	
	/// <summary>
	/// Does not touch UIButton.enabled; visuals are changed only if a SetAllButtonsEnabledState
	/// component sits on the button's object. The collider is switched in either case when present.
	/// </summary>
	void SetButtonEnabled_Multiple (UIButton button, bool state)
	{
		SetAllButtonsEnabledState setAllButtonsEnabledState = button.GetComponent<SetAllButtonsEnabledState>();

		if(setAllButtonsEnabledState != null)
		{
			setAllButtonsEnabledState.SetButtonsEnabled(state);
		}
		
		BoxCollider boxCollider = button.GetComponent<BoxCollider>();
		
		if(boxCollider != null)
		{
			boxCollider.enabled = state;
		}
	}
	
	/// <summary>
	/// Does nothing when the button's object has no UI_ToggleEvent. For region buttons the toggle
	/// is found, because the UIButton was itself fetched from the toggle's object.
	/// </summary>
	void SetButtonToggleState (UIButton button, bool state)
	{
		UI_ToggleEvent uiToggleEvent = button.GetComponent<UI_ToggleEvent>();
		
		if(uiToggleEvent != null)
		{
			uiToggleEvent.ForceToggle(state);
		}
	}

	/// <summary>
	/// Returns on the first toggle found on and checks head through right leg in order. It reads
	/// the toggle components, not the shared flags, so in Start it must run after the restore step
	/// has forced the toggles.
	/// </summary>
	bool AtLeastOneRegionIsSelected ()
	{
		if(HeadRegion.isToggled == true)
		{
			return true;
		}
		
		if(ThoraxRegion.isToggled == true)
		{
			return true;
		}
		
		if(AbdomenRegion.isToggled == true)
		{
			return true;
		}
		
		if(PelvisRegion.isToggled == true)
		{
			return true;
		}
		
		if(LeftArmRegion.isToggled == true)
		{
			return true;
		}
		
		if(RightArmRegion.isToggled == true)
		{
			return true;
		}
		
		if(LeftLegRegion.isToggled == true)
		{
			return true;
		}
		
		if(RightLegRegion.isToggled == true)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears the shared region and system selections and swaps the trail flags, so this screen
	/// becomes first and the systems screen follows. The visible UI is not refreshed here; the new
	/// layout appears when Start next runs.
	/// </summary>
	void ClickAB_StartWithRegions(Notification n)
	{
		AnatomyBuilderGUIController.ClearRegions ();
		AnatomyBuilderGUIController.ClearSystems ();
		
		IsFirstInBreadCrumbTrail = true;
		AnatomyBuilderSystemsGUIController.IsFirstInBreadCrumbTrail = false;
	}
}
