/*
 * Builds the differential model from XML and animates it each frame from the shared rpm and bias
 * in Differential_m. Update advances the input link, splits its motion between two output links by
 * bias, and counter-rotates the two inner gear links. It then eases rpm and bias toward their
 * desired values. A presenter method parses a tab-separated bias and rpm pair into those desired
 * values.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Differential_c : MonoBehaviour {

	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	DHMechanism myMech;

	System.Collections.Generic.List <DHMechanism.DHMechanismData> ReadMechDataFromXML () {
		System.Collections.Generic.List <DHMechanism.DHMechanismData> data = new System.Collections.Generic.List <DHMechanism.DHMechanismData>();
		using(System.IO.StringReader reader = new System.IO.StringReader(mechanismData.text)) {
			XmlSerializer serializer = new XmlSerializer(typeof(System.Collections.Generic.List <DHMechanism.DHMechanismData>));
			data = (System.Collections.Generic.List <DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
		}
		return data;
	}

	// Use this for initialization
	void Start () {
		System.Collections.Generic.List <DHMechanism.DHMechanismData>data = ReadMechDataFromXML();

		foreach (DHMechanism.DHMechanismData d in data) {
			DHMechanism m = Instantiate(mechPrefab) as DHMechanism;
			m.transform.parent = transform;
			m.SetupFromData(d);
		}

		myMech = GetComponentInChildren<DHMechanism>();

	}

	// Update is called once per frame
	void Update () {
		// Converts rpm to degrees for this frame. rpm*6 is degrees per second (360/60), so 10 rpm
		// over 0.02 s gives 1.2.
		float MTR_outRPS = Differential_m.rpm*6.0f*Time.deltaTime;

		myMech.MoveQ("InputLink", MTR_outRPS);

		// The outputs share twice the input step according to bias. At bias 0.5 each gets exactly
		// the input step; at bias 1 the left gets all of it and the right none.
		float diff_LeftRPS = Mathf.Lerp(0.0f,MTR_outRPS*2.0f,Differential_m.bias);
		myMech.MoveQ("OutputLinkLeft", diff_LeftRPS);

		float diff_RightRPS = Mathf.Lerp(0.0f,MTR_outRPS*2.0f,1.0f - Differential_m.bias);
		myMech.MoveQ("OutputLinkRight", diff_RightRPS);


		// Inner gears turn only when bias moves away from 0.5. Their step is 0 at 0.5 and reaches
		// plus or minus the input step at 0 and 1.
		float spider_RPS = Mathf.Lerp(-MTR_outRPS,MTR_outRPS,Differential_m.bias);
		myMech.MoveQ("InnerGearLink_Up", -spider_RPS);
		myMech.MoveQ("InnerGearLink_Down", spider_RPS);

		// Each frame closes a deltaTime*10 share of the gap, so about 10% at 0.01 s frames. Lerp
		// clamps that factor at 1.
		Differential_m.rpm = Mathf.Lerp(Differential_m.rpm, Differential_m.desiredRPM, Time.deltaTime*10.0f);
		Differential_m.bias = Mathf.Lerp(Differential_m.bias, Differential_m.desiredBias, Time.deltaTime*10.0f);
	}



	
	////// PRESENTER MODE
	
	void ApplyVariablesFromPresentationSlide (string varaiblesToApply) {
		if(string.IsNullOrEmpty(varaiblesToApply))
			return;
		
		// Expects exactly "bias<TAB>rpm". Any other field count, or a number that fails to parse,
		// leaves the targets unchanged.
		string[] varsSplit = varaiblesToApply.Split('\t');
		
		if(varsSplit.Length != 2) {
			return;
		}
		
		float bias,rpm;
		if(!float.TryParse(varsSplit[0],out bias)) {
			return;
		}
		if(!float.TryParse(varsSplit[1],out rpm)) {
			return;
		}
		
		Differential_m.desiredRPM = rpm;
		Differential_m.desiredBias = bias;
	}
}
