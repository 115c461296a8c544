/*
 * Seeds the slider from the saved stereo effect, defaulting to 0.5, without firing its callback,
 * and rebroadcasts slider changes as a notification.
 */
using UnityEngine;

public class ApplyEffectSliderValue : MonoBehaviour {

	void Start () {
		float val = PlayerPrefs.GetFloat("VREffect", 0.5f);
		UI_HorizontalSlider si = GetComponent<UI_HorizontalSlider>();
		si.SetPercent_Quiet(val);
	}
	
	void OnSliderUpdate(float val) {
		NotificationCenter.DefaultCenter().PostNotification(this, "VR_SetStereoEffect", val);
	}
}
