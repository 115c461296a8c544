/*
 * Builds a dependent-suspension model from XML mechanism data and poses it from the shared flex
 * value in DependentSusp_m. Start creates one mechanism prefab per data entry under this object,
 * then subscribes OnVariableUpdate to DependentSusp_m.VariableChange so each change moves the
 * links, shocks and springs. For presenter slides it reports flex times 100, and when it receives
 * a value back it waits half a second before sending that value to the "DependSusp-Input" gauge as
 * a smooth update.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class DependentSusp_c : MonoBehaviour {

	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	DHMechanism myMech;

	Transform spring1;
	Transform spring2;
	
	float maxAngle = 5.0f;

	/// <summary>
	/// mechanismData must hold an XML-serialized list of DHMechanismData; malformed XML makes
	/// Deserialize throw.
	/// </summary>
	System.Collections.Generic.List <DHMechanism.DHMechanismData> ReadMechDataFromXML () {
		System.Collections.Generic.List <DHMechanism.DHMechanismData> data = new System.Collections.Generic.List <DHMechanism.DHMechanismData>();
		using(System.IO.StringReader reader = new System.IO.StringReader(mechanismData.text)) {
			XmlSerializer serializer = new XmlSerializer(typeof(System.Collections.Generic.List <DHMechanism.DHMechanismData>));
			data = (System.Collections.Generic.List <DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
		}
		return data;
	}

	void OnDestroy () {
		DependentSusp_m.VariableChange -= OnVariableUpdate;
	}
	
	// Use this for initialization
	void Start () {
		System.Collections.Generic.List <DHMechanism.DHMechanismData>data = ReadMechDataFromXML();

		foreach (DHMechanism.DHMechanismData d in data) {
			DHMechanism m = Instantiate(mechPrefab) as DHMechanism;
			m.transform.parent = transform;
			m.SetupFromData(d);
		}

		// Returns the first DHMechanism found under this object, so with several data entries only
		// that one is posed.
		myMech = GetComponentInChildren<DHMechanism>();

		DependentSusp_m.VariableChange += OnVariableUpdate;


		// FindChild looks only at direct children by name, and a missing child leaves the field
		// null.
		spring1 = transform.FindChild("spring");
		spring2 = transform.FindChild("spring01");
		
		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
	}

	void OnVariableUpdate () {
		// The two links open symmetrically: flex 0.5 gives Link1 -2.5 and Link2 2.5.
		myMech.SetQ("Link1",-1.0f*maxAngle*DependentSusp_m.flex);
		myMech.SetQ("Link2",maxAngle*DependentSusp_m.flex);

		// Lerp clamps flex to 0..1, so flex 0.5 squeezes the springs to (1, 1, 0.925) and moves
		// the shocks by ±1.0.
		Vector3 s = Vector3.Lerp(Vector3.one, new Vector3(1.0f,1.0f,0.85f), DependentSusp_m.flex);
		spring1.localScale = s;
		spring2.localScale = s;

		float springPos = Mathf.Lerp(0,2.0f,DependentSusp_m.flex);
		myMech.SetQ("UpperShockRight", springPos);
		myMech.SetQ("UpperShockLeft", -springPos);
	}

	
	////// PRESENTER MODE

	void SubmitVariablesForPresentationSlide () {
		string s = (DependentSusp_m.flex*100.0f).ToString();
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	void ApplyVariablesFromPresentationSlide (Notification n) {
		string varaiblesToApply = (string)n.data;
		if(string.IsNullOrEmpty(varaiblesToApply))
			return;
		
		float finalFlex;
		if(!float.TryParse(varaiblesToApply,out finalFlex)) {
			// something went wrong.... could not parse variables
			return;
		}
		
		StartCoroutine(AdjustVariablesSmoothly(finalFlex));
	}
	IEnumerator AdjustVariablesSmoothly (float finalFlex) {
		float startFlex = DependentSusp_m.flex;
		
		float duration = 0.5f;
		float passedTime = 0.0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0,0,1,1);
		while(passedTime < duration) {
			yield return null;

			passedTime += Time.deltaTime;
		}

		// This name must match the gaugeName set in DependentSusp_v, or no gauge reacts.
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth",new CSGauge.Data("DependSusp-Input", finalFlex));
	}
}
