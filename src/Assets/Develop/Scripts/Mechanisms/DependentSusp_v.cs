/*
 * Creates the "Flex" input gauge (0 to 100 %) when a ContentInterfaceManager exists, and copies
 * its percent into DependentSusp_m.flex every frame.
 */
using UnityEngine;

public class DependentSusp_v : MonoBehaviour {
	CSGauge flexGauge;



	void SetInterfaceState (bool state) {
		flexGauge.gameObject.SetActive(state);
	}

	// Use this for initialization
	void Start () {

		if(ContentInterfaceManager.use != null) {
			SetupGauge();
		}

		// Passes the gauge and a show/hide callback to MechanicalInterfaceState; flexGauge is null
		// if no manager existed.
		MechanicalInterfaceState mechInterfaceState = gameObject.AddComponent<MechanicalInterfaceState>();
		mechInterfaceState.mainGauge = flexGauge;
		mechInterfaceState.SetState = SetInterfaceState;

	}

	void SetupGauge () {
		flexGauge = ContentInterfaceManager.use.AddGauge();
		
		flexGauge.gaugeName = "DependSusp-Input";
		
		flexGauge.allowManualChange = true;
		flexGauge.prependWith = "Flex: ";
		flexGauge.postpendWith = "%";
		flexGauge.significanDigits = 0;
		flexGauge.gaugeColor = Color.red;
		flexGauge.transform.localPosition = new Vector3(64.0f, 32.0f, 0.0f);
		
		flexGauge.maxVal = 100.0f;
		flexGauge.minVal = 0.0f;
	}

	// Update is called once per frame
	void Update () {

		if(flexGauge != null) {
			// Skipped while there is no gauge, so flex keeps whatever value was set elsewhere.
			DependentSusp_m.flex = flexGauge.percent;
		}

	}
}
