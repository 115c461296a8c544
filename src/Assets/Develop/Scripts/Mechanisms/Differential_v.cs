/*
 * Creates four gauges for the differential and links them to Differential_m each frame. Input rpm
 * and bias are editable; the left and right output rpm gauges are read-only. Update writes the
 * input gauge straight into rpm and the bias gauge's percent into desiredBias. It then shows the
 * left and right output rpm computed from the current bias.
 */
using UnityEngine;

public class Differential_v : MonoBehaviour {
	
	CSGauge inputGauge;
	CSGauge biasGauge;
	
	CSGauge outputGauge_Left;
	CSGauge outputGauge_Right;

	// Use this for initialization
	void Start () {
		SetupUI();
	}

	void SetupUI () {
		
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge_Left = ContentInterfaceManager.use.AddGauge();
		outputGauge_Right = ContentInterfaceManager.use.AddGauge();
		biasGauge = ContentInterfaceManager.use.AddGauge();
		
		
		// SETUP THE GAUGES
		float gapBetween = 5.0f;
		float firstRowElevation = 101.0f;
		float secondRowElevation = 32.0f;
		// Two columns in local units, at x 69 and x 202. Outputs sit on the upper row and inputs
		// on the lower row.
		float currentLeft = 5.0f;
		currentLeft += 64.0f;
		
		// INPUT
		inputGauge.gaugeName = "input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 1;
		inputGauge.gaugeColor = Color.green;
		inputGauge.transform.localPosition = new Vector3(currentLeft, secondRowElevation, 0.0f);
		inputGauge.maxVal = 50.0f;
		inputGauge.minVal = 0.0f;
		
		// OUTPUT LEFT
		outputGauge_Left.gaugeName = "outputLeft";
		outputGauge_Left.allowManualChange = false;
		outputGauge_Left.prependWith = "Left RPM: ";
		outputGauge_Left.postpendWith = string.Empty;
		outputGauge_Left.significanDigits = 1;
		outputGauge_Left.gaugeColor = Color.yellow;
		outputGauge_Left.transform.localPosition = new Vector3(currentLeft, firstRowElevation, 0.0f);
		outputGauge_Left.maxVal = 100.0f;
		outputGauge_Left.minVal = 0.0f;
		
		// BIAS
		currentLeft += 64.0f * 2.0f;
		currentLeft += gapBetween;
		
		biasGauge.gaugeName = "bias";
		biasGauge.allowManualChange = true;
		biasGauge.prependWith = "Bias: ";
		biasGauge.postpendWith = "%";
		biasGauge.significanDigits = 0;
		biasGauge.gaugeColor = Color.blue;
		biasGauge.transform.localPosition = new Vector3(currentLeft, secondRowElevation, 0.0f);
		biasGauge.maxVal = 100.0f;
		// This gauge spans -100..100, but Update reads only its percent.
		biasGauge.minVal = -100.0f;
		
		// OUTPUT RIGHT
		outputGauge_Right.gaugeName = "outputLeft";
		outputGauge_Right.allowManualChange = false;
		outputGauge_Right.prependWith = "Right RPM: ";
		outputGauge_Right.postpendWith = string.Empty;
		outputGauge_Right.significanDigits = 1;
		outputGauge_Right.gaugeColor = Color.red;
		outputGauge_Right.transform.localPosition = new Vector3(currentLeft, firstRowElevation, 0.0f);
		outputGauge_Right.maxVal = 100.0f;
		outputGauge_Right.minVal = 0.0f;
		
	}
	
	// Update is called once per frame
	void Update () {

		float rpm = inputGauge.value;
		// Rpm is assigned directly, while bias goes through desiredBias, which Differential_c
		// eases over several frames.
		Differential_m.rpm = rpm;
		Differential_m.desiredBias = biasGauge.percent;
		
		// Left shows 2*rpm*bias and right shows 2*rpm*(1-bias). At rpm 20 and bias 0.25 they read
		// 10 and 30.
		outputGauge_Left.UpdateGaugeSmooth(Mathf.Lerp(0.0f,2.0f*rpm,Differential_m.bias));
		outputGauge_Right.UpdateGaugeSmooth(Mathf.Lerp(2.0f*rpm,0.0f,Differential_m.bias));
	}
}
