/*
 * Builds a universal joint mechanism from XML data and turns it from the static values in
 * UniversalJoint_m. Each frame Update advances the input link by rpm and tilts the joint's two
 * degrees of freedom by flex, phased with the input angle. Presentation handlers save flex and rpm
 * as tab-separated text. They restore them by zeroing the gauges and, after about half a second,
 * posting the saved values back; UniversalJoint_v then copies the gauges into the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class UniversalJoint_c : MonoBehaviour {

	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	// -----------------------------------------------------------
	// Read the data file and create mechanism
	// -----------------------------------------------------------
	private List<DHMechanism.DHMechanismData> ReadMechDataFromXML() {
		var mechData = new List<DHMechanism.DHMechanismData>();
		using (StringReader stringReader = new StringReader(mechanismData.text)) {
			// Create an instance of the XmlSerializer specifying type.
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(stringReader);
		}
		return mechData;
	}

	DHMechanism	myMech;
	
	// Use this for initialization
	void Start () {
		
		var dhData = ReadMechDataFromXML();
		
		foreach (var d in dhData) {
			var mech = GameObject.Instantiate(mechPrefab);
			mech.transform.parent = this.transform;
			mech.SetupFromData(d);
		}
		
		myMech = GetComponentInChildren<DHMechanism>();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}

	// Update is called once per frame
	void Update () {
		// Degrees turned this frame: at 40 rpm and a 0.02 s frame the input turns 4.8 degrees.
		float theta_in = UniversalJoint_m.rpm * 360f/60f * Time.deltaTime;
		
		float q = myMech.GetQ ("InputLink") + theta_in;
		myMech.SetQ ("InputLink", q);
		
		// The two tilts follow the cosine and negative sine of the input angle, so a lean of size
		// flex sweeps round once per input turn: with flex 20, q = 0 gives 20 and 0, and q = 90
		// gives 0 and -20.
		myMech.SetQ ("DOF1", UniversalJoint_m.flex * Mathf.Cos(q * Mathf.Deg2Rad));
		myMech.SetQ ("DOF2", -1f * UniversalJoint_m.flex	* Mathf.Sin(q * Mathf.Deg2Rad));
	}

	// ==============================================================
	// Data transfer during presenter interface
	// ==============================================================
	private void SubmitVariablesForPresentationSlide() {
		// Flex comes first, then rpm; ApplyVariablesFromPresentationSlide reads them in the same
		// order.
		string submitStr = UniversalJoint_m.flex.ToString() + "\t" + UniversalJoint_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(submitStr);
	}

	private void ApplyVariablesFromPresentationSlide(Notification n) {
		string receivedStr = (string)n.data;
		
		// An empty string, a field count other than two, or unparsable numbers are ignored.
		if (string.IsNullOrEmpty(receivedStr))
		{
			return;
		}
		
		string[] vals = receivedStr.Split('\t');
		if (vals.Length != 2)
		{
			return;
		}
		
		float fValFlex, fValRPM;
		if (!float.TryParse(vals[0], out fValFlex) || !float.TryParse(vals[1], out fValRPM))
		{
			return;
		}
		StartCoroutine(AdjustFlexRPM(fValFlex, fValRPM));
	}
	
	/// <summary>
	/// Zeroes both gauges, lets about 0.5 s of frames pass, then posts the saved values so the
	/// gauges ease toward them; finalSteering carries the rpm.
	/// </summary>
	private IEnumerator AdjustFlexRPM(float finalFlex, float finalSteering)
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeImmediate", new CSGauge.Data("UniversalJoint-Input", 0f));
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeImmediate", new CSGauge.Data("UniversalJoint-Flex", 0f));

		float startFlex = UniversalJoint_m.flex;
		float startSteering = UniversalJoint_m.rpm;
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		while (passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);
			yield return null;
			
			passedTime += Time.deltaTime;
		}
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("UniversalJoint-Input", finalSteering));
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("UniversalJoint-Flex", finalFlex));
	}
}
