/*
 * Creates a 0..30 RPM input gauge named DirectDrive-Input and copies its value into
 * DirectDriveMotor_m.desiredRPM every frame. It also registers a MechanicalInterfaceState that can
 * show or hide the gauge.
 */
using UnityEngine;

public class DirectDriveMotor_v : MonoBehaviour {
	CSGauge rpmGauge;

	void SetInterfaceState (bool state) {
		rpmGauge.gameObject.SetActive(state);
	}

	// Use this for initialization
	void Start () {
		SetupGauge();
		
		MechanicalInterfaceState mechInterfaceState = gameObject.AddComponent<MechanicalInterfaceState>();
		mechInterfaceState.mainGauge = rpmGauge;
		
		mechInterfaceState.SetState = SetInterfaceState;

	}

	void SetupGauge () {
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		rpmGauge.gaugeName = "DirectDrive-Input";
		
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3(64.0f, 32.0f, 0.0f);
		
		rpmGauge.maxVal = 30.0f;
		rpmGauge.minVal = 0.0f;
	}

	// Update is called once per frame
	void Update () {

		// Writes only the target; DirectDriveMotor_c eases the actual rpm toward it.
		DirectDriveMotor_m.desiredRPM = rpmGauge.value;
	}
}
