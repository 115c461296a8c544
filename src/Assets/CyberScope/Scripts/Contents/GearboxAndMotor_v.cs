/*
 * Creates an editable input rpm gauge and a read-only output gauge, and registers them for showing
 * and hiding through an added MechanicalInterfaceState. Each frame it sends the input value to
 * GearboxAndMotor_m.desiredRPM and shows a computed output speed.
 */
using UnityEngine;

public class GearboxAndMotor_v : MonoBehaviour 
{
	CSGauge inputGauge;
	CSGauge outputGauge;

	void SetInterfaceState(bool state)
	{
		inputGauge.gameObject.SetActive (state);
		outputGauge.gameObject.SetActive (state);
	}

	void Start ()
	{
		SetupGauges();

		MechanicalInterfaceState mis = gameObject.AddComponent<MechanicalInterfaceState>();
		mis.mainGauge = inputGauge;
		mis.SetState = new MechanicalInterfaceState.SetInterfaceState(SetInterfaceState);
	}

	void SetupGauges()
	{
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge = ContentInterfaceManager.use.AddGauge();
		float x = 64f;
		
		inputGauge.gaugeName = "GearboxAndMotor-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 0;
		inputGauge.gaugeColor = Color.red;
		inputGauge.transform.localPosition =  new Vector3(x,32f,0); 
		
		inputGauge.maxVal = 100;
		inputGauge.minVal = 0;
		
		// Places the output gauge 133 to the right: the 128 gauge width plus a gap of 5.
		x += 5+128;
		
		outputGauge.gaugeName = "output";
		outputGauge.allowManualChange = false;
		outputGauge.prependWith = "Output RPM: ";
		outputGauge.postpendWith = string.Empty;
		outputGauge.significanDigits = 2;
		outputGauge.gaugeColor = Color.blue;
		outputGauge.transform.localPosition =  new Vector3(x,32f,0); 
		
		outputGauge.maxVal = 100;
		outputGauge.minVal = 0;
	}

	void Update ()
	{
		float inputRPM = inputGauge.value;
		
		GearboxAndMotor_m.desiredRPM = inputRPM;
		// 0.0582 is close to the gear train product 19/119 × 4/11 ≈ 0.0581 in GearboxAndMotor_c.
		// It is applied to the gauge's target value, not to the eased rpm.
		outputGauge.UpdateGaugeSmooth(inputRPM*0.0582f);
	}
}
