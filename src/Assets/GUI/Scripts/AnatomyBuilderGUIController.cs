/*
 * Keeps the anatomy builder's region and system choices in static flags and keeps its toggle
 * buttons consistent with them. The flags are static, so they outlive this component, and Start
 * pushes them back onto the toggles when the menu is built again. A region click works out which
 * systems the toggled regions support, then untoggles and disables the rest. A system click, while
 * no region is toggled, toggles the regions that the selected systems cover. After each change Go
 * is enabled only when at least one region and one system are toggled, and
 * AnatomyBuilderSelectionUpdated is posted. Go either hands the selection to UnsavedController or
 * resets the session and loads it.
 */
using UnityEngine;
using PelteTo;

public class AnatomyBuilderGUIController : MonoBehaviour 
{
    /// <summary>
    /// Region fields are UI_ToggleEvent components themselves. The system fields below are
    /// UIButtons whose UI_ToggleEvent is fetched with GetComponent wherever toggle state is needed.
    /// </summary>
    public UI_ToggleEvent HeadRegion;
    public UI_ToggleEvent ThoraxRegion;
    public UI_ToggleEvent AbdomenRegion;
    public UI_ToggleEvent PelvisRegion;
    public UI_ToggleEvent LeftArmRegion;
    public UI_ToggleEvent RightArmRegion;
    public UI_ToggleEvent LeftLegRegion;
    public UI_ToggleEvent RightLegRegion;
    public UIButton SkeletalSystem;
    public UIButton MuscularSystem;
    public UIButton NervousSystem;
    public UIButton CirculatorySystem;
    public UIButton DigestiveSystem;
    public UIButton RespiratorySystem;
    public UIButton UrinarySystem;
    public UIButton LymphaticSystem;
    public UIButton SkinSystem;
    public UIButton GoButton;

    /// <summary>
    /// These flags carry the selection from one instance to the next. The click handlers rewrite
    /// them from the live toggles, and Start reads them to restore the toggles. The selection
    /// checks in this class read the toggles, not these flags.
    /// </summary>
    public static bool headRegionEnabled = false;
    public static bool thoraxRegionEnabled = false;
    public static bool abdomenRegionEnabled = false;
    public static bool pelvisRegionEnabled = false;
    public static bool leftArmRegionEnabled = false;
    public static bool rightArmRegionEnabled = false;
    public static bool leftLegRegionEnabled = false;
    public static bool rightLegRegionEnabled = false;

    public static bool skeletalSystemEnabled = false;
    public static bool muscularSystemEnabled = false;
    public static bool nervousSystemEnabled = false;
    public static bool circulatorySystemEnabled = false;
    public static bool digestiveSystemEnabled = false;
    public static bool respiratorySystemEnabled = false;
    public static bool urinarySystemEnabled = false;
    public static bool lympaticSystemEnabled = false;
    public static bool skinSystemEnabled = false;

    /// <summary>
    /// Static accessors, so the flags can be read without a component instance.
    /// </summary>
    public static bool GetHeadRegionEnabled()
    {
        return headRegionEnabled;
    }

    public static bool GetThoraxRegionEnabled()
    {
        return thoraxRegionEnabled;
    }

    public static bool GetAbdomenRegionEnabled()
    {
        return abdomenRegionEnabled;
    }

    public static bool GetPelvisRegionEnabled()
    {
        return pelvisRegionEnabled;
    }

    public static bool GetLeftArmRegionEnabled()
    {
        return leftArmRegionEnabled;
    }

    public static bool GetRightArmRegionEnabled()
    {
        return rightArmRegionEnabled;
    }

    public static bool GetLeftLegRegionEnabled()
    {
        return leftLegRegionEnabled;
    }

    public static bool GetRightLegRegionEnabled()
    {
        return rightLegRegionEnabled;
    }

    public static bool GetSkeletalSystemEnabled()
    {
        return skeletalSystemEnabled;
    }

    public static bool GetMuscularSystemEnabled()
    {
        return muscularSystemEnabled;
    }

    public static bool GetNervousSystemEnabled()
    {
        return nervousSystemEnabled;
    }

    public static bool GetCirculatorySystemEnabled()
    {
        return circulatorySystemEnabled;
    }

    public static bool GetDigestiveSystemEnabled()
    {
        return digestiveSystemEnabled;
    }

    public static bool GetRespiratorySystemEnabled()
    {
        return respiratorySystemEnabled;
    }

    public static bool GetUrinarySystemEnabled()
    {
        return urinarySystemEnabled;
    }

    public static bool GetLympaticSystemEnabled()
    {
        return lympaticSystemEnabled;
    }

    public static bool GetSkinSystemEnabled()
    {
        return skinSystemEnabled;
    }

    /// <summary>
    /// Resets only the region flags and leaves toggles and buttons as they are. The next region
    /// click rewrites the flags from the toggles, while the next Start finds them false and
    /// restores no regions.
    /// </summary>
    public static void ClearRegions()
    {
        headRegionEnabled = false;
        thoraxRegionEnabled = false;
        abdomenRegionEnabled = false;
        pelvisRegionEnabled = false;
        leftArmRegionEnabled = false;
        rightArmRegionEnabled = false;
        leftLegRegionEnabled = false;
        rightLegRegionEnabled = false;
    }

    /// <summary>
    /// Same as ClearRegions for the nine system flags. ClickAnatomyBuilderSystem rewrites them from
    /// the system toggles on its next run.
    /// </summary>
    public static void ClearSystems()
    {
        skeletalSystemEnabled = false;
        muscularSystemEnabled = false;
        nervousSystemEnabled = false;
        circulatorySystemEnabled = false;
        digestiveSystemEnabled = false;
        respiratorySystemEnabled = false;
        urinarySystemEnabled = false;
        lympaticSystemEnabled = false;
        skinSystemEnabled = false;
    }

	// Use this for initialization
	void Awake () 
	{
        //set up observers in awake due to OnLevelWasLoaded being called before start
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderRegion");
        // Each name registered here matches a private handler of the same name in this class.
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderSystem");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderGo");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyClear");
	}

    void OnDestroy()
    {
        // Removes each of the four registrations made in Awake.
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderRegion");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderSystem");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderGo");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyClear");
    }

    // Use this for initialization
    void Start()
    {
        //check if options already enabled
        if (headRegionEnabled)
        {
            // Only true flags are applied; a false flag leaves the toggle in the state it was
            // built with.
            HeadRegion.initalState = true;
            HeadRegion.ForceToggle(true);
        }
        if (thoraxRegionEnabled)
        {
            ThoraxRegion.initalState = true;
            ThoraxRegion.ForceToggle(true);
        }
        if (abdomenRegionEnabled)
        {
            AbdomenRegion.initalState = true;
            AbdomenRegion.ForceToggle(true);
        }
        if (pelvisRegionEnabled)
        {
            PelvisRegion.initalState = true;
            PelvisRegion.ForceToggle(true);
        }
        if (leftArmRegionEnabled)
        {
            LeftArmRegion.initalState = true;
            LeftArmRegion.ForceToggle(true);
        }
        if (rightArmRegionEnabled)
        {
            RightArmRegion.initalState = true;
            RightArmRegion.ForceToggle(true);
        }
        if (leftLegRegionEnabled)
        {
            LeftLegRegion.initalState = true;
            LeftLegRegion.ForceToggle(true);
        }
        if (rightLegRegionEnabled)
        {
            RightLegRegion.initalState = true;
            RightLegRegion.ForceToggle(true);
        }
        // Runs the region handler before systems are restored. It rebuilds the region flags from
        // the toggles just set and clears the flags of systems that no restored region supports,
        // disabling those buttons. As a result, the restore below re-toggles only systems that are
        // still available. Passing null works because the handler never reads its argument.
        ClickAnatomyBuilderRegion(null);

        if (skeletalSystemEnabled)
        {
            // A system button reaches its toggle only through GetComponent, so each must carry a
            // UI_ToggleEvent or this throws whenever its flag is true.
            SkeletalSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            SkeletalSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (circulatorySystemEnabled)
        {
            CirculatorySystem.GetComponent<UI_ToggleEvent>().initalState = true;
            CirculatorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (digestiveSystemEnabled)
        {
            DigestiveSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            DigestiveSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (lympaticSystemEnabled)
        {
            LymphaticSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            LymphaticSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (muscularSystemEnabled)
        {
            MuscularSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            MuscularSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (nervousSystemEnabled)
        {
            NervousSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            NervousSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (respiratorySystemEnabled)
        {
            RespiratorySystem.GetComponent<UI_ToggleEvent>().initalState = true;
            RespiratorySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (skinSystemEnabled)
        {
            SkinSystem.GetComponent<UI_ToggleEvent>().initalState = true;
            SkinSystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }
        if (urinarySystemEnabled)
        {
            UrinarySystem.GetComponent<UI_ToggleEvent>().initalState = true;
            UrinarySystem.GetComponent<UI_ToggleEvent>().ForceToggle(true);
        }

        //force update of selected names
        NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");

        // If no region was restored, every system button is enabled here so that a system can be
        // picked first.
        CheckIfAllSystemsShouldBeAvailable();

        //set GO button to enabled if we have at least one system and one region
        if (AtLeastOneSystemIsSelected() && AtLeastOneRegionIsSelected())
        {
            // Both checks read live toggle state after the restore, not the static flags.
            SetButtonEnabled_Multiple(GoButton, true);
        }
        else
        {
            SetButtonEnabled_Multiple(GoButton, false);
        }
	}

	// Update is called once per frame
	void Update() 
	{
	
	}

    // event when any regions are clicked
    private void ClickAnatomyBuilderRegion(Notification n)
    {
        // Each local collects the union of systems supported by the toggled regions; a system
        // stays false only if no toggled region supports it. The argument n is never read.
        bool enableSkeletalSystem = false;
        bool enableMuscularSystem = false;
        bool enableNervousSystem = false;
        bool enableCirculatorySystem = false;
        bool enableDigestiveSystem = false;
        bool enableRespiratorySystem = false;
        bool enableUrinarySystem = false;
        bool enableLymphaticSystem = false;
        bool enableSkinSytem = false;

        //update which regions are enabled
        if (HeadRegion.isToggled)
        {
            // Head and thorax support every system except urinary.
            headRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableDigestiveSystem = true;
            enableRespiratorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            headRegionEnabled = false;
        }
        if (ThoraxRegion.isToggled)
        {
            thoraxRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableDigestiveSystem = true;
            enableRespiratorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            thoraxRegionEnabled = false;
        }
        if (AbdomenRegion.isToggled)
        {
            // Abdomen and pelvis support every system except respiratory.
            abdomenRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableDigestiveSystem = true;
            enableUrinarySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            abdomenRegionEnabled = false;
        }
        if (PelvisRegion.isToggled)
        {
            pelvisRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableDigestiveSystem = true;
            enableUrinarySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            pelvisRegionEnabled = false;
        }
        if (LeftArmRegion.isToggled)
        {
            // Each arm and leg supports only skeletal, muscular, nervous, circulatory, lymphatic
            // and skin. Example: with only LeftArmRegion toggled, digestive, respiratory and
            // urinary end up false and are untoggled and disabled below.
            leftArmRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            leftArmRegionEnabled = false;
        }
        if (RightArmRegion.isToggled)
        {
            rightArmRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            rightArmRegionEnabled = false;
        }
        if (LeftLegRegion.isToggled)
        {
            leftLegRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            leftLegRegionEnabled = false;
        }
        if (RightLegRegion.isToggled)
        {
            rightLegRegionEnabled = true;
            enableSkeletalSystem = true;
            enableMuscularSystem = true;
            enableNervousSystem = true;
            enableCirculatorySystem = true;
            enableLymphaticSystem = true;
            enableSkinSytem = true;
        }
        else
        {
            rightLegRegionEnabled = false;
        }

        //check if we need to clear or enable any systems
        if (enableSkeletalSystem)
        {
            // A supported system is only re-enabled here. Its toggle and flag stay as they were,
            // so a system chosen earlier stays chosen across region changes. The check reads the
            // component's enabled flag, which SetButtonEnabled sets.
            if (!SkeletalSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(SkeletalSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            skeletalSystemEnabled = false;
            // An unsupported system loses its flag and its toggle before its button is disabled,
            // so it cannot stay selected while unavailable.
            SetButtonToggleState(SkeletalSystem, false);
            SetButtonEnabled(SkeletalSystem, false);
        }
        if (enableMuscularSystem)
        {
            if (!MuscularSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(MuscularSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            muscularSystemEnabled = false;
            SetButtonToggleState(MuscularSystem, false);
            SetButtonEnabled(MuscularSystem, false);
        }
        if (enableNervousSystem)
        {
            if (!NervousSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(NervousSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            nervousSystemEnabled = false;
            SetButtonToggleState(NervousSystem, false);
            SetButtonEnabled(NervousSystem, false);
        }
        if (enableCirculatorySystem)
        {
            if (!CirculatorySystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(CirculatorySystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            circulatorySystemEnabled = false;
            SetButtonToggleState(CirculatorySystem, false);
            SetButtonEnabled(CirculatorySystem, false);
        }
        if (enableDigestiveSystem)
        {
            if (!DigestiveSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(DigestiveSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            digestiveSystemEnabled = false;
            SetButtonToggleState(DigestiveSystem, false);
            SetButtonEnabled(DigestiveSystem, false);
        }
        if (enableRespiratorySystem)
        {
            if (!RespiratorySystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(RespiratorySystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            respiratorySystemEnabled = false;
            SetButtonToggleState(RespiratorySystem, false);
            SetButtonEnabled(RespiratorySystem, false);
        }
        if (enableUrinarySystem)
        {
            if (!UrinarySystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(UrinarySystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            urinarySystemEnabled = false;
            SetButtonToggleState(UrinarySystem, false);
            SetButtonEnabled(UrinarySystem, false);
        }
        if (enableLymphaticSystem)
        {
            if (!LymphaticSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(LymphaticSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            lympaticSystemEnabled = false;
            SetButtonToggleState(LymphaticSystem, false);
            SetButtonEnabled(LymphaticSystem, false);
        }
        if (enableSkinSytem)
        {
            if (!SkinSystem.enabled)
            {
                //if system hasn't been updated, update it here
                SetButtonEnabled(SkinSystem, true);
            }
        }
        else
        {
            //system isnt added, so disable it if it was added
            skinSystemEnabled = false;
            SetButtonToggleState(SkinSystem, false);
            SetButtonEnabled(SkinSystem, false);
        }

        // With no region toggled, every local above was false, so all nine systems were just
        // untoggled and disabled. This call enables all nine again and leaves them untoggled.
        CheckIfAllSystemsShouldBeAvailable();

        //set GO button to enabled if we have at least one system and one region
        if (AtLeastOneSystemIsSelected() && AtLeastOneRegionIsSelected())
        {
            // Recomputed here because untoggling unsupported systems above can leave no system
            // selected, which turns Go off.
            SetButtonEnabled_Multiple(GoButton, true);
        }
        else
        {
            SetButtonEnabled_Multiple(GoButton, false);
        }

        //force update of selected names
        NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
    }

    // event when any systems are clicked
    private void ClickAnatomyBuilderSystem(Notification n)
    {
        // Each local collects the regions covered by the toggled systems. Skeletal, muscular,
        // circulatory, lymphatic, nervous and skin cover all eight regions. Digestive covers head,
        // thorax, abdomen and pelvis, respiratory covers head and thorax, and urinary covers
        // abdomen and pelvis. n is never read.
        bool enableHeadRegion = false;
        bool enableThoraxRegion = false;
        bool enableAbdomenRegion = false;
        bool enablePelvisRegion = false;
        bool enableLeftArmRegion = false;
        bool enableRightArmRegion = false;
        bool enableLeftLegRegion = false;
        bool enableRightLegRegion = false;

        //update which systems are enabled
        if (SkeletalSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            skeletalSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            skeletalSystemEnabled = false;
        }
        if (MuscularSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            muscularSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            muscularSystemEnabled = false;
        }
        if (CirculatorySystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            circulatorySystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            circulatorySystemEnabled = false;
        }
        if (DigestiveSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            // Digestive leaves the arm and leg regions out.
            digestiveSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
        }
        else
        {
            digestiveSystemEnabled = false;
        }
        if (LymphaticSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            lympaticSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            lympaticSystemEnabled = false;
        }
        if (NervousSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            nervousSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            nervousSystemEnabled = false;
        }
        if (RespiratorySystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            respiratorySystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
        }
        else
        {
            respiratorySystemEnabled = false;
        }
        if (SkinSystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            skinSystemEnabled = true;
            enableHeadRegion = true;
            enableThoraxRegion = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
            enableLeftArmRegion = true;
            enableRightArmRegion = true;
            enableLeftLegRegion = true;
            enableRightLegRegion = true;
        }
        else
        {
            skinSystemEnabled = false;
        }
        if (UrinarySystem.GetComponent<UI_ToggleEvent>().isToggled)
        {
            // Urinary adds only abdomen and pelvis; with Urinary alone toggled on an empty
            // selection, those two become the only regions toggled.
            urinarySystemEnabled = true;
            enableAbdomenRegion = true;
            enablePelvisRegion = true;
        }
        else
        {
            urinarySystemEnabled = false;
        }

        // Regions are filled in only when none is toggled, so this handler never adds to or
        // removes from an existing region choice. Example: toggling Respiratory on an empty
        // selection toggles head and thorax. This method does not recompute which system buttons
        // are enabled.
        if (!AtLeastOneRegionIsSelected())
        {
            //select the regions used by the selected systems
            if (enableHeadRegion)
            {
                headRegionEnabled = true;
                // The flag is set together with the toggle, so the static state matches what is
                // shown.
                HeadRegion.ForceToggle(true);
            }
            if (enableThoraxRegion)
            {
                thoraxRegionEnabled = true;
                ThoraxRegion.ForceToggle(true);
            }
            if (enableAbdomenRegion)
            {
                abdomenRegionEnabled = true;
                AbdomenRegion.ForceToggle(true);
            }
            if (enablePelvisRegion)
            {
                pelvisRegionEnabled = true;
                PelvisRegion.ForceToggle(true);
            }
            if (enableLeftArmRegion)
            {
                leftArmRegionEnabled = true;
                LeftArmRegion.ForceToggle(true);
            }
            if (enableRightArmRegion)
            {
                rightArmRegionEnabled = true;
                RightArmRegion.ForceToggle(true);
            }
            if (enableLeftLegRegion)
            {
                leftLegRegionEnabled = true;
                LeftLegRegion.ForceToggle(true);
            }
            if (enableRightLegRegion)
            {
                rightLegRegionEnabled = true;
                RightLegRegion.ForceToggle(true);
            }
        }

        //set GO button to enabled if we have at least one system and one region
        if (AtLeastOneSystemIsSelected() && AtLeastOneRegionIsSelected())
        {
            // One system click on an empty selection can enable Go by itself, because the regions
            // it auto-toggles make both checks true.
            SetButtonEnabled_Multiple(GoButton, true);
        }
        else
        {
            SetButtonEnabled_Multiple(GoButton, false);
        }

        //force update of selected names
        NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderSelectionUpdated");
    }

    /// <summary>
    /// Sets the component's enabled flag, its visual state (Normal or Disabled) and, when one
    /// exists, its BoxCollider. A disabled button therefore looks disabled and its collider no
    /// longer takes raycast hits. Toggle state is not changed.
    /// </summary>
    void SetButtonEnabled(UIButton button, bool state)
    {
        button.enabled = state;

        if (state)
        {
            button.SetState(UIButtonColor.State.Normal, false);
        }
        else
        {
            button.SetState(UIButtonColor.State.Disabled, false);
        }

        BoxCollider collider = button.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = state;
        }
    }

    /// <summary>
    /// Used for Go. The enabled look is left to a SetAllButtonsEnabledState component when one
    /// exists, and only the collider is switched here. The UIButton's own enabled flag is not
    /// changed.
    /// </summary>
    void SetButtonEnabled_Multiple(UIButton button, bool state)
    {
        SetAllButtonsEnabledState subButtonEnabledState = button.GetComponent<SetAllButtonsEnabledState>();
        if (subButtonEnabledState != null)
        {
            subButtonEnabledState.SetButtonsEnabled(state);
        }
        BoxCollider collider = button.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = state;
        }
    }

    /// <summary>
    /// Does nothing for a button without a UI_ToggleEvent; otherwise forces the toggle on or off.
    /// </summary>
    void SetButtonToggleState(UIButton button, bool state)
    {
        UI_ToggleEvent toggleEvent = button.GetComponent<UI_ToggleEvent>();
        if (toggleEvent != null)
        {
            toggleEvent.ForceToggle(state);
        }        
    }

    /// <summary>
    /// Checks the live region toggles in order and returns true at the first toggled one. It
    /// returns false only when all eight are off.
    /// </summary>
    bool AtLeastOneRegionIsSelected()
    {
        if (HeadRegion.isToggled)
        {
            return true;
        }
        if (ThoraxRegion.isToggled)
        {
            return true;
        }
        if (AbdomenRegion.isToggled)
        {
            return true;
        }
        if (PelvisRegion.isToggled)
        {
            return true;
        }
        if (LeftArmRegion.isToggled)
        {
            return true;
        }
        if (RightArmRegion.isToggled)
        {
            return true;
        }
        if (LeftLegRegion.isToggled)
        {
            return true;
        }
        if (RightLegRegion.isToggled)
        {
            return true;
        }

        return false;
    }

    bool AtLeastOneSystemIsSelected()
    {
        // Same pattern for the nine system buttons. Each must carry a UI_ToggleEvent, because a
        // missing one leaves toggleEvent null and the isToggled read throws.
        UI_ToggleEvent toggleEvent = SkeletalSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = MuscularSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = NervousSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = CirculatorySystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = DigestiveSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = RespiratorySystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = UrinarySystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = LymphaticSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }

        toggleEvent = SkinSystem.GetComponent<UI_ToggleEvent>();
        if (toggleEvent.isToggled)
        {
            return true;
        }
        
        return false;
    }

    private void CheckIfAllSystemsShouldBeAvailable()
    {
        // Only ever enables buttons. With at least one region toggled it does nothing, which keeps
        // the availability set by the region handler.
        if (!AtLeastOneRegionIsSelected())
        {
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
    }

    private void ClickAnatomyClear(Notification n)
    {
        //turn off all regions
        headRegionEnabled = false;
        thoraxRegionEnabled = false;
        abdomenRegionEnabled = false;
        pelvisRegionEnabled = false;
        leftArmRegionEnabled = false;
        rightArmRegionEnabled = false;
        leftLegRegionEnabled = false;
        rightLegRegionEnabled = false;
        // Toggles are forced off after the flags, so the region handler below finds no toggled
        // region.
        HeadRegion.ForceToggle(false);
        ThoraxRegion.ForceToggle(false);
        AbdomenRegion.ForceToggle(false);
        PelvisRegion.ForceToggle(false);
        LeftArmRegion.ForceToggle(false);
        RightArmRegion.ForceToggle(false);
        LeftLegRegion.ForceToggle(false);
        RightLegRegion.ForceToggle(false);
        // With all regions off, the handler untoggles and clears all nine systems, re-enables
        // their buttons, disables Go and posts AnatomyBuilderSelectionUpdated. Clear therefore
        // needs no system handling of its own.
        ClickAnatomyBuilderRegion(null);
    }

    void ClickAnatomyBuilderGo(Notification n)
    {
        // The load trigger is recorded before the unsaved check, so it is set on both paths.
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.New;
        // When ShowUnsavedMenu returns true, the selected IDs go to UnsavedController and nothing
        // is loaded here. This method calls CompleteAnatomyBuilderGo only on the other path.
        if (UnsavedController.use.ShowUnsavedMenu())
        {
            UnsavedController.use.StartNewCASessionOnSave(AnatomyBuilderObjectController.currentlySelectedIDs);
        }
        else
        {
            CompleteAnatomyBuilderGo();
        }
    }

    /// <summary>
    /// Resets camera data, marks the session as saveable and clears it, then resets the camera and
    /// updates scene size. Only after these steps do the selected IDs become the active object
    /// list, and HideFocusPanel is posted last.
    /// </summary>
    void CompleteAnatomyBuilderGo()
    {
        FocusCamera.use.ResetCurrentCameraData();

        SessionManager.use.sessionCanBeSaved = true;
        SessionManager.use.sessionCanBeSavedAs = true;
        SessionManager.use.ClearSession();
        FocusCamera.use.ResetCamera();

        SceneSize.use.UpdateSceneOnLoad();

        // The list comes from AnatomyBuilderObjectController.currentlySelectedIDs, not from the
        // static flags in this class.
        SceneObjectController.use.SetActiveObjectList(AnatomyBuilderObjectController.currentlySelectedIDs);

        NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
    }
}
