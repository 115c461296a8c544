/*
 * Builds two user-adjustable gauges, input speed in RPM and flex angle, when a content interface
 * manager exists, and each frame copies their values into UniversalJoint_m's static fields. Start
 * makes the gauges before adding MechanicalInterfaceState, which gets the input gauge and
 * SetInterfaceState for toggling both.
 */
using UnityEngine;

public class UniversalJoint_v : MonoBehaviour {
	CSGauge inputGauge;
	CSGauge flexGauge;
	
	void SetInterfaceState(bool state) {
		inputGauge.gameObject.SetActive(state);
		flexGauge.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start () {
		
		if (ContentInterfaceManager.use != null) {
			this.SetupUI();
		}
		
		MechanicalInterfaceState mis_script = this.gameObject.AddComponent<MechanicalInterfaceState>();
		mis_script.mainGauge = inputGauge;
		mis_script.SetState = SetInterfaceState;
	}
	
	void SetupUI() {
		inputGauge = ContentInterfaceManager.use.AddGauge();
		flexGauge = ContentInterfaceManager.use.AddGauge();
		
		float xPos = 5f;
		float yPos = 32.0f;

		xPos += 64;
		inputGauge.gaugeName = "UniversalJoint-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = string.Empty;
		inputGauge.postpendWith = " [RPM]";
		inputGauge.significanDigits = 1;
		inputGauge.gaugeColor = Color.red;
		inputGauge.transform.localPosition = new Vector3(xPos, yPos, 0f);
		inputGauge.maxVal = 40f;
		inputGauge.minVal = 0f;
		
		// The flex gauge sits right of the input gauge, at x = 5 + 64 + 128 + 5 = 202 against 69.
		xPos += 128;
		xPos += 5f;
		flexGauge.gaugeName = "UniversalJoint-Flex";
		flexGauge.allowManualChange = true;
		flexGauge.prependWith = "Flex: ";
		flexGauge.postpendWith = " deg";
		flexGauge.significanDigits = 0;
		flexGauge.gaugeColor = Color.blue;
		flexGauge.transform.localPosition = new Vector3(xPos, yPos, 0f);
		flexGauge.maxVal = 25f;
		flexGauge.minVal = -25f;
	}
	
	// Update is called once per frame
	void Update () {
		// The gauges exist only if a manager was found in Start; otherwise the model fields are
		// left unchanged.
		if (inputGauge == null || flexGauge == null) return;
		UniversalJoint_m.rpm = inputGauge.value;
		UniversalJoint_m.flex = flexGauge.value;
	}
}
