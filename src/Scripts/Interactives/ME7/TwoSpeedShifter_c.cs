/*
 * Builds a two-speed gear mechanism from XML data and animates it each frame from the shared
 * static state in TwoSpeedShifter_m. Start creates one mechanism per XML record under this object,
 * then looks up the child named ShiftMech, which Update relies on. Update turns the input by the
 * current rpm, slides the selector toward the chosen gear, drives the gear train through whichever
 * ratio the selector engages, and eases rpm toward desiredRPM. Two notification handlers pack and
 * restore rpm and the gear choice as a tab-separated string for presentation slides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class TwoSpeedShifter_c : MonoBehaviour {

	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	/// <summary>
	/// Maps the selector's translation to its rotation; Update evaluates it every frame.
	/// </summary>
	public AnimationCurve shifterRotation;
	// -----------------------------------------------------------
	// Read the data file and create mechanism
	// -----------------------------------------------------------
	private List<DHMechanism.DHMechanismData> ReadMechDataFromXML() {
		var mechData = new List<DHMechanism.DHMechanismData>();
		using (StringReader stringReader = new StringReader(mechanismData.text)) {
			// Create an instance of the XmlSerializer specifying type.
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			// Malformed XML makes Deserialize throw, so the empty list above is never returned in
			// that case.
			mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(stringReader);
		}
		return mechData;
	}

	public float offset;

	bool isInFirst = false;
	bool isInSecond = false;
	bool isShifting = false;


	// -----------------------------------------------------------
	// Standard Color Sim Stuff
	// -----------------------------------------------------------
	DHMechanism	shiftMech;

	DHMechanism	inputShaft;
	DHMechanism	outputShaft;

	void Start () {

		var dhData = ReadMechDataFromXML();

		foreach (var d in dhData) {
			var mech = GameObject.Instantiate(mechPrefab);
			mech.transform.parent = this.transform;
			mech.SetupFromData(d);
		}
		// FindChild returns null when no child has this name, and GetComponent would then throw,
		// so the XML data must produce a child named ShiftMech.
		shiftMech = transform.FindChild("ShiftMech").GetComponent<DHMechanism>();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees turned this frame: rpm × 360 / 60 is degrees per second, so at 6 rpm and a 0.02
		// s frame the input turns 0.72 degrees.
		float theta_in = TwoSpeedShifter_m.rpm * 360f/60f * Time.deltaTime;

		float q = shiftMech.GetQ ("InputRotation") + theta_in;
		// Wraps the angle back below 360 so it does not grow without bound.
		for ( ; q > 360f; q-=360f) {}
		shiftMech.SetQ ("InputRotation", q);
		shiftMech.SetQ ("RingRotation", q);


		// Positive translation engages first gear, negative engages second, and zero is neutral.
		float goalTransQ = 0f;
		if (TwoSpeedShifter_m.firstGear)
			goalTransQ =  0.2f;
		else if (TwoSpeedShifter_m.secondGear)
			goalTransQ = -0.2f;

		// Closes a fraction 5 × deltaTime of the remaining distance each frame, so the selector
		// slides instead of snapping; the ring shares the same value.
		float transQ = Mathf.Lerp (shiftMech.GetQ ("SelectorTranslation"), goalTransQ, Time.deltaTime * 5f);
		shiftMech.SetQ ("SelectorTranslation", transQ);
		shiftMech.SetQ ("RingTranslation", transQ);

		shiftMech.SetQ ("SelectorRotation", shifterRotation.Evaluate(transQ));


		// Past ±0.1 the selector counts as engaged. Between those bounds neither branch runs, so
		// the output and the driven gears stay still.
		if (transQ > 0.1) {
			// In first gear the little gear follows the input angle, offset by 15 degrees.
			q -= 15f;
			shiftMech.SetQ("LittleGearRotation", q);
			
			// The output turns the opposite way at 35/45 of the input: 0.72 degrees in gives about
			// 0.56 out, and the big gear then turns 0.56 × 60/100 ≈ 0.34.
			float theta_out = theta_in * 35f/45f; // gear ratio
			float q_out = shiftMech.GetQ ("OutputShaft") - theta_out;
			for ( ; q_out < 0f; q_out += 360f) {}
			shiftMech.SetQ ("OutputShaft", q_out);
			
			float theta_driveGear = theta_out * 60f/100f;
			float q_driveGear = shiftMech.GetQ ("BigGearRotation") + theta_driveGear;
			for ( ; q_driveGear > 360f; q_driveGear-=360f) {}
			shiftMech.SetQ ("BigGearRotation", q_driveGear);
		} else if (transQ < -0.1) {
			// In second gear the roles swap: the big gear follows the input, offset by 10 degrees,
			// and the output runs at 100/60 of the input, about 1.2 degrees for 0.72 in.
			q -= 10f;
			shiftMech.SetQ ("BigGearRotation", q);

			float theta_out = theta_in * 100f/60f; // gear ratio
			float q_out = shiftMech.GetQ ("OutputShaft") - theta_out;
			for ( ; q_out < 0f; q_out += 360f) {}
			shiftMech.SetQ ("OutputShaft", q_out);

			float theta_driveGear = theta_out * 45f/35f;
			float q_driveGear = shiftMech.GetQ ("LittleGearRotation") + theta_driveGear;
			for ( ; q_driveGear > 360f; q_driveGear-=360f) {}
			shiftMech.SetQ ("LittleGearRotation", q_driveGear);
		}

		// Eases rpm toward the target the view sets each frame. The model setter raises
		// VariableChange only when the value actually changes.
		if (TwoSpeedShifter_m.rpm != TwoSpeedShifter_m.desiredRPM){
			TwoSpeedShifter_m.rpm = Mathf.Lerp (TwoSpeedShifter_m.rpm, TwoSpeedShifter_m.desiredRPM, Time.deltaTime * 10);
		}
	}

	// ==============================================================
	// Data transfer during presenter interface
	// ==============================================================
	private void SubmitVariablesForPresentationSlide() {
		// Encodes the gear as 0 for neutral, 1 for first and 2 for second.
		int r = 0;
		if (TwoSpeedShifter_m.firstGear)
			r = 1;
		else if (TwoSpeedShifter_m.secondGear)
			r = 2;
		string submitStr = TwoSpeedShifter_m.rpm.ToString() + "\t" + r.ToString();
		PresenterController.use.SubmitInteractiveVariables(submitStr);
	}

	private void ApplyVariablesFromPresentationSlide(Notification n) {
		string receivedStr = (string)n.data;
		
		// An empty string, a field count other than two, or unparsable numbers leave the state
		// unchanged.
		if (string.IsNullOrEmpty(receivedStr))
		{
			return;
		}
		
		string[] vals = receivedStr.Split('\t');
		if (vals.Length != 2)
		{
			return;
		}
		
		float fVal;
		int iVal;
		if (!float.TryParse(vals[0], out fVal) || !int.TryParse(vals[1], out iVal))
		{
			return;
		}

		// Clears both gears first, so any code other than 1 or 2 means neutral.
		TwoSpeedShifter_m.firstGear = TwoSpeedShifter_m.secondGear = false;
		if (iVal == 1) {
			TwoSpeedShifter_m.firstGear = true;
		} else if (iVal == 2) {
			TwoSpeedShifter_m.secondGear = true;
		}

		// RPM is not written to the model here. It is posted to the gauge named
		// TwoSpeedShifter-Input, whose value the view copies into desiredRPM.
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("TwoSpeedShifter-Input", fVal));
	}
}
