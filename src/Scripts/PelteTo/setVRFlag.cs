using UnityEngine;

public class setVRFlag : MonoBehaviour {

	// Turn this off to disable VR.
	public bool vrEnabled = true;

	// Use this for initialization
	void Start () {
		zSpace.Core.ZCore zApp = GetComponent<zSpace.Core.ZCore>();
		zApp.SetStereoEnabled(vrEnabled);
	}

}
