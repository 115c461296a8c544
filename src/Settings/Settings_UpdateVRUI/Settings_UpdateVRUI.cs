/*
 * VR settings. When the platform is VR, the stereo-effect slider is shown with its current value,
 * and any change made with the slider is posted as a VR_SetStereoEffect notification. On other
 * platforms the description is shown instead. The percent label is rewritten every frame.
 */
using UnityEngine;
using PelteTo;

public class Settings_UpdateVRUI : MonoBehaviour {
	public GameObject discription;
	public GameObject VRUI;
	public UISlider slider;
	public UILabel sliderLabel;

	public void OnFlipEyes() {
		NotificationCenter.DefaultCenter().PostNotification(this, "VR_FlipEyes");
	}

	private bool _isShown;
	private float _prevSliderVal;
	
	void Update () {
		// The value is truncated to a whole percent. For example, 0.357 becomes 35, shown as
		// "Effect: 35%".
		int val = (int)(slider.value * 100.0f);
		sliderLabel.text = string.Format(I2.Loc.ScriptLocalization_CS.Get("Effect:") + " {0}%", val );

		// A notification is posted only while VR is shown and the value has changed since the last
		// post.
		if(!_isShown || _prevSliderVal == slider.value)
			return;

		_prevSliderVal = slider.value;
		NotificationCenter.DefaultCenter().PostNotification(this, "VR_SetStereoEffect", slider.value);
	}

	void Start () {
		// Seeded from the controller, so setting the slider to that same value in UpdateUI doesn't
		// post it back.
		_prevSliderVal = VRController.use.stereoEffect;
		UpdateUI();
		ApplicationVariables.use.OnChange += UpdateUI;
	}
	
	void OnDestroy () {
		if(ApplicationVariables.use != null ) {
			ApplicationVariables.use.OnChange -= UpdateUI;
		}
	}

	void UpdateUI () {
		if(ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.VR) {
			_isShown = true;
			slider.value = VRController.use.stereoEffect;
			discription.SetActive(false);
			VRUI.SetActive(true);
		}else{
			_isShown = false;
			discription.SetActive(true);
			VRUI.SetActive(false);
		}
	}
}
