/*
 * Creates three gauges when a content interface manager exists, lets the user set the input value,
 * and each frame pushes that value to ReductionGearbox_m.desiredRPM while showing two outputs
 * derived from it. Start builds the gauges first, then adds a MechanicalInterfaceState holding the
 * input gauge and the callback that shows or hides all three gauges.
 */
using UnityEngine;

public class ReductionGearbox_v : MonoBehaviour 
{
	CSGauge	inputGauge;
	CSGauge	outputGauge_low;
	CSGauge	outputGauge_high;

	void SetInterfaceState(bool state)
	{
		inputGauge.gameObject.SetActive(state);
		outputGauge_low.gameObject.SetActive(state);
		outputGauge_high.gameObject.SetActive(state);
	}

	void Start () 
	{
		if(ContentInterfaceManager.use != null)	SetupGauges();

		MechanicalInterfaceState interfaceState = gameObject.AddComponent<MechanicalInterfaceState>();
		interfaceState.mainGauge = inputGauge;
		interfaceState.SetState = SetInterfaceState;
	}

	void SetupGauges()
	{
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge_low = ContentInterfaceManager.use.AddGauge();
		outputGauge_high = ContentInterfaceManager.use.AddGauge();

		float gaugeXPos = 64;
		
		inputGauge.gaugeName = "ReductionGearbox-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input: ";
		inputGauge.postpendWith = string.Empty;	
		inputGauge.significanDigits = 0;
		inputGauge.gaugeColor = Color.red;
		inputGauge.transform.localPosition = new Vector3(gaugeXPos, 32, 0);
		inputGauge.maxVal = 100;
		inputGauge.minVal = 0;

		// Each next gauge sits 133 units right of the previous one, giving x positions 64, 197 and
		// 330.
		gaugeXPos += 5;
		gaugeXPos += 128;

		outputGauge_low.gaugeName = "output";
		outputGauge_low.allowManualChange = false;
		outputGauge_low.prependWith = "Low Output: ";
		outputGauge_low.postpendWith = string.Empty;
		outputGauge_low.significanDigits = 2;
		outputGauge_low.gaugeColor = Color.blue;
		outputGauge_low.transform.localPosition = new Vector3(gaugeXPos, 32, 0);
		outputGauge_low.maxVal = 100;
		outputGauge_low.minVal = 0;

		gaugeXPos += 5;
		gaugeXPos += 128;

		outputGauge_high.gaugeName = "output";
		outputGauge_high.allowManualChange = false;
		outputGauge_high.prependWith = "High Output: ";
		outputGauge_high.postpendWith = string.Empty;
		outputGauge_high.significanDigits = 2;
		outputGauge_high.gaugeColor = Color.green;
		outputGauge_high.transform.localPosition = new Vector3(gaugeXPos, 32, 0);
		outputGauge_high.maxVal = 100;
		outputGauge_high.minVal = 0;
	}

	void Update () 
	{
		// Without an interface manager no gauges are created, so nothing is driven.
		if( inputGauge == null )
			return;
		float inputVal = inputGauge.value;

		ReductionGearbox_m.desiredRPM = inputVal;

		// Both outputs divide the input by fixed divisors; an input of 100 shows about 3.64 on the
		// high gauge and 1.07 on the low one.
		outputGauge_high.UpdateGaugeSmooth(inputVal / 27.48f);
		outputGauge_low.UpdateGaugeSmooth(inputVal / 93.88f);
	}
}
