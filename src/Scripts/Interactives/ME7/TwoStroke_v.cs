/*
 * Creates the two-stroke engine's RPM gauge (0–100) and each frame copies its value into rpm and
 * TwoStroke_m.desiredRPM, which TwoStroke_c eases toward. Without a ContentInterfaceManager no
 * gauge is made, and the public rpm field set on the component supplies the target instead.
 */
using UnityEngine;

public class TwoStroke_v : MonoBehaviour {
	public float rpm;
	CSGauge rpmGauge;
	
	void SetInterfaceState(bool state) {
		rpmGauge.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start () {

		if (ContentInterfaceManager.use != null) {
			this.SetupGauge();
		}

		MechanicalInterfaceState mis_script = this.gameObject.AddComponent<MechanicalInterfaceState>();
		mis_script.mainGauge = rpmGauge;
		mis_script.SetState = SetInterfaceState;
	}
	
	void SetupGauge() {
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		rpmGauge.gaugeName = "TwoStroke-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3(64f, 32f, 0f);
		rpmGauge.maxVal = 100f;
		rpmGauge.minVal = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (rpmGauge != null)
			rpm = rpmGauge.value;
		TwoStroke_m.desiredRPM = rpm;
	}
}
