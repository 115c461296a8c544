/*
 * Keeps the VR enable flag and VR effect strength in step across static fields, PlayerPrefs and
 * the UI toggle and slider. Enabling or disabling VR also loads the matching table-of-contents
 * scene. VR is offered only in the Windows player and the Windows editor; elsewhere it is forced
 * off and the DisableVRSettings object is shown.
 */
using UnityEngine;

public class ManageSettings : MonoBehaviour
{
    /// <summary>
    /// Static copy of the current settings, readable without a reference to this component.
    /// </summary>
    public static class VRSettings
    {
        public static bool VREnable;
        public static float VREffect;
    }

    public UIToggle VRToggle;
    public UISlider VREffect;

    public GameObject DisableVRSettings;

    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnVRToggle");
        InitializeVRSettings();
    }

    void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnVRToggle");
    }

    void Update()
    {
        

    }

    void InitializeVRSettings()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
			// A missing ObvoRa_VREnable key reads as 0, so VR starts disabled on first run; the
			// effect defaults to 0.5 when unset.
			if (PlayerPrefs.GetInt("ObvoRa_VREnable") == 1)
			{
                SetVREnable(true);
            }
			else
			{
                SetVREnable(false);
			}

            if (PlayerPrefs.HasKey("ObvoRa_VREffect"))
            {
                SetVREffect(PlayerPrefs.GetFloat("ObvoRa_VREffect"));
            }
            else
            {
                SetVREffect(0.5f);
            }
        }
        else
        {
            SetVREnable(false);
            SetVREffect(0f);
			DisableVRSettings.SetActive(true);
        }
    }

    void ClickOnVRToggle(Notification n)
    {
        SetVREnable(VRToggle.value);
    }

    /// <summary>
    /// Writes the flag to the static settings, the toggle and the prefs, then loads TOC_zSpace when
    /// enabled or TOC_Desktop when disabled. Start calls this on every load, so the loaded-level
    /// check is what stops a reload when the current scene already matches.
    /// </summary>
    void SetVREnable(bool isEnabled)
    {
        VRSettings.VREnable = isEnabled;
        if (isEnabled)
        {
            if (VRToggle != null)
            {
                VRToggle.value = true;
            }
			PlayerPrefs.SetInt("ObvoRa_VREnable",1);
			if (Application.loadedLevelName != "TOC_zSpace")
			{
				Application.LoadLevel("TOC_zSpace");
			}
        }
        else
        {
            if (VRToggle != null)
            {
                VRToggle.value = false;
            }
			PlayerPrefs.SetInt("ObvoRa_VREnable",0);
			if (Application.loadedLevelName != "TOC_Desktop")
			{
				Application.LoadLevel("TOC_Desktop");
			}
        }
    }

    /// <summary>
    /// Passes the slider's current value through SetVREffect, which stores it in the static field
    /// and in prefs.
    /// </summary>
    public void VREffectOnValueChange()
    {
        SetVREffect(VREffect.value);
    }

    private void SetVREffect(float valueToSet)
    {
        VRSettings.VREffect = valueToSet;
        if (VREffect != null)
        {
            VREffect.value = valueToSet;
        }

        PlayerPrefs.SetFloat("ObvoRa_VREffect", valueToSet);
    }

}
