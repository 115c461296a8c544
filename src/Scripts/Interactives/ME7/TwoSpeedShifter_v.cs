/*
 * Builds the shifter's on-screen controls and feeds them into TwoSpeedShifter_m. Start creates an
 * input gauge, three gear toggle buttons and an output gauge, laid out left to right, then hands a
 * show/hide delegate to a MechanicalInterfaceState. Button clicks write the gear flags and refresh
 * the toggles. Each frame Update copies the input gauge into desiredRPM, capped at 6, and shows
 * the resulting output rpm for the selected gear.
 */
using UnityEngine;

public class TwoSpeedShifter_v : MonoBehaviour {
	CSGauge inputGauge;
	CSGauge outputGauge;
	
	CSTextButton_Toggle nuetralButton;
	CSTextButton_Toggle firstButton;
	CSTextButton_Toggle secondButton;
	
	/// <summary>
	/// Shows or hides all five controls together; MechanicalInterfaceState calls it through
	/// SetState.
	/// </summary>
	private void SetInterfaceState(bool state) {
		inputGauge.gameObject.SetActive(state);
		outputGauge.gameObject.SetActive(state);
		
		nuetralButton.gameObject.SetActive(state);
		firstButton.gameObject.SetActive(state);
		secondButton.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start () {
		
		SetupGauges();
		
		MechanicalInterfaceState mis_script = this.gameObject.AddComponent<MechanicalInterfaceState>();
		mis_script.mainGauge = inputGauge;
		mis_script.SetState = SetInterfaceState;
	}
	
	void SetupGauges(){
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge = ContentInterfaceManager.use.AddGauge();
		
		nuetralButton = ContentInterfaceManager.use.AddButton();
		firstButton = ContentInterfaceManager.use.AddButton();
		secondButton = ContentInterfaceManager.use.AddButton();
		
		// xPos steps rightward as a running centre position: the input gauge sits at 69, the
		// buttons at 175.5, 255.5 and 335.5, and the output gauge at 452.
		float xPos = 5f;
		
		xPos += 64;		// input gauge
		inputGauge.gaugeName = "TwoSpeedShifter-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 2;
		inputGauge.gaugeColor = Color.red;
		inputGauge.transform.localPosition = new Vector3(xPos, 32f, 0f);
		// The gauge allows 0 to 10, but Update caps the value at 6.
		inputGauge.maxVal = 10f;
		inputGauge.minVal = 0f;
		
		xPos += 64;		// buttons
		Vector2 buttonSize = new Vector2(75f, 64f);
		// Moves from the gauge edge to the first button's centre: half a button width plus a
		// 5-unit gap.
		xPos += 0.5f * buttonSize.x + 5f;
		nuetralButton.Setup("Neutral", buttonSize, new Vector3(xPos, 0.5f * buttonSize.y, 0));
		xPos += buttonSize.x + 5f;
		firstButton.Setup("First Gear", buttonSize, new Vector3(xPos, 0.5f * buttonSize.y, 0));
		xPos += buttonSize.x + 5f;
		secondButton.Setup("Second Gear", buttonSize, new Vector3(xPos, 0.5f * buttonSize.y, 0));
		
		xPos += 0.5f * buttonSize.x;		// movement to end of button ... to prepare for next desc
		
		xPos += 64;		// extra for other half of gauge
		xPos += 15;		// padding for gauge hover stuff
		outputGauge.gaugeName = "output";
		// The output gauge only displays a computed value, so manual change is off.
		outputGauge.allowManualChange = false;
		outputGauge.prependWith = "Output RPM: ";
		outputGauge.postpendWith = string.Empty;
		outputGauge.significanDigits = 2;
		outputGauge.gaugeColor = Color.blue;
		outputGauge.transform.localPosition = new Vector3(xPos, 32f, 0f);
		outputGauge.maxVal = 10f;
		outputGauge.minVal = 0f;
		
		nuetralButton.OnButtonClick += ClickOnNeutral;
		firstButton.OnButtonClick += ClickOnFirst;
		secondButton.OnButtonClick += ClickOnSecond;
		
		// Neutral starts lit, matching the model's default of both gears off.
		nuetralButton.SetToggledState(true);
		inputGauge.UpdateGaugeImmediate(0f);
	}
	
	/// <summary>
	/// Mirrors the model's flags onto the buttons so exactly one toggle is lit.
	/// </summary>
	void SetToggleStates() {
		if (TwoSpeedShifter_m.firstGear)
		{
			firstButton.SetToggledState(true);
			secondButton.SetToggledState(false);
			nuetralButton.SetToggledState(false);
		}
		else if (TwoSpeedShifter_m.secondGear)
		{
			firstButton.SetToggledState(false);
			secondButton.SetToggledState(true);
			nuetralButton.SetToggledState(false);
		}
		else
		{
			firstButton.SetToggledState(false);
			secondButton.SetToggledState(false);
			nuetralButton.SetToggledState(true);
		}
	}
	
	void ClickOnSecond() {
		// Setting secondGear true clears firstGear inside the model's setter; ClickOnFirst relies
		// on the same rule the other way round.
		TwoSpeedShifter_m.secondGear = true;
		this.SetToggleStates();
	}
	
	void ClickOnFirst() {
		TwoSpeedShifter_m.firstGear = true;
		this.SetToggleStates();
	}
	
	void ClickOnNeutral() {
		// Both flags are cleared explicitly, because writing false to one does not touch the
		// other.
		TwoSpeedShifter_m.firstGear = false;
		TwoSpeedShifter_m.secondGear = false;
		this.SetToggleStates();
	}
	
	// Update is called once per frame
	void Update () {
		
		float rpm = inputGauge.value;
		// Caps the input at 6 rpm and pushes the capped value back so the gauge shows it.
		if (rpm > 6)
		{
			rpm = 6;
			inputGauge.UpdateGaugeImmediate(rpm);
		}
		
		TwoSpeedShifter_m.desiredRPM = rpm;
		
		float outputRPM = 0;
		// ignore friction
		// first gear: 35/45 -> 60/100 -> 1/1.2857 = 0.7777
		// second gear: 100/60 -> 45/35 -> 1/0.7777 = 1.667
		if (TwoSpeedShifter_m.firstGear) {
			// 0.7777 ≈ 35/45, the first-gear output ratio used in TwoSpeedShifter_c; at 6 rpm the
			// output shows about 4.67.
			outputRPM = rpm * 0.7777f;
		} else if (TwoSpeedShifter_m.secondGear) {
			// At 6 rpm second gear shows about 10, and neutral leaves the output at 0.
			outputRPM = rpm * 1.667f;
		}
		outputGauge.UpdateGaugeSmooth(outputRPM);
	}
}
