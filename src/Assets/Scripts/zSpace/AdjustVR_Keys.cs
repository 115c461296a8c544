/*
 * Lets the user tune the zSpace stereo IPD by holding E and moving the mouse sideways, saves it to
 * PlayerPrefs and labels it on screen.
 */
using UnityEngine;
using zSpace.Core;

public class AdjustVR_Keys : MonoBehaviour {

	private ZCore core;
	string eyeStr = "Flip Eyes[F]: ";
	string effectStr = "Stereo Effect[E]: ";
	
	void Start () {
		core = FindObjectOfType(typeof(ZCore)) as ZCore;
		
		if(PlayerPrefs.HasKey("VREffect")) {
			float video = PlayerPrefs.GetFloat("VREffect");
			core.Ipd = video;
		}
	}
	
	void Update () {
		// Truncated to a whole percent, so 0.527 shows as 52%.
		int val = (int)(core.Ipd * 100);
		effectStr = "Stereo Effect[E]: "+val+"%";
		
		if (Input.GetKey("e")) {
			// Adds 1% of the horizontal mouse delta and clamps to 0..1, e.g. 0.5 with delta 2
			// gives 0.52.
			float power = core.Ipd + 0.01f * Input.GetAxis("Mouse X");
            power = Mathf.Clamp(power, 0f, 1f);
            core.Ipd = power;
			PlayerPrefs.SetFloat("VREffect", power);
		}
	}
	
	void OnGUI() {
		GUILayout.BeginArea (new Rect(0,0,200, 200));
			GUILayout.Label (eyeStr);
			GUILayout.Label (effectStr);
		GUILayout.EndArea ();
	}
	
	bool IntToBool(int i) {
		if(i == 0) return false;
		return true;
	}
	
	int BoolToInt(bool b) {
		if(b) return 1;
		return 0;
	}
}
