/*
 * Builds a disk-brake model from XML mechanism data, spins its wheel every frame and clamps the
 * pads according to the shared brake value in DiskBrakes_m. Start creates one prefab per data
 * entry, subscribes VariableUpdate to DiskBrakes_m.VariableChange, and calls it once so the pads
 * match the current brake before any change arrives. Presenter slides receive the brake value
 * times 100; a value sent back is forwarded after half a second to the "DiskBrakes-Input" gauge as
 * a smooth update.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class DiskBrakes_c : MonoBehaviour {

	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	
	DHMechanism myMech;
	
	float wheelSpeed = 50.0f;
	float brakePadDisp = 0.006f;
	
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
		
		// Only the first DHMechanism found under this object receives the wheel and pad motion.
		myMech = GetComponentInChildren<DHMechanism>();
		
		DiskBrakes_m.VariableChange += VariableUpdate;
		VariableUpdate();
		
		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
		
	}
	
	/// <summary>
	/// Unsubscribes so the static event no longer calls into a destroyed component.
	/// </summary>
	void OnDestroy () {
		DiskBrakes_m.VariableChange -= VariableUpdate;
	}
	
	// Update is called once per frame
	void Update () {
		// The wheel slows linearly with brake: brake 0.25 at deltaTime 0.02 gives -0.75*50*0.02 =
		// -0.75 per frame, and brake 1 stops it.
		float spinRate = -1.0f * (1.0f - DiskBrakes_m.brake) * wheelSpeed * Time.deltaTime;
		
		myMech.MoveQ("WheelLink", spinRate);
	}
	
	void VariableUpdate () {
		
		// The pads move in opposite directions by up to 0.006 each, so brake 0.5 puts them at
		// -0.003 and 0.003.
		myMech.SetQ("OuterPadLink", -1.0f * DiskBrakes_m.brake * brakePadDisp);
		myMech.SetQ("InnerPadLink", DiskBrakes_m.brake * brakePadDisp );
	}

	
	////// PRESENTER MODE
	
	void SubmitVariablesForPresentationSlide () {
		string s = (DiskBrakes_m.brake*100.0f).ToString();
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	void ApplyVariablesFromPresentationSlide (Notification n) {
		string varaiblesToApply = (string)n.data;
		// Empty data, or text that is not a number, leaves the brake unchanged.
		if(string.IsNullOrEmpty(varaiblesToApply))
			return;
		
		float finalBrake;
		if(!float.TryParse(varaiblesToApply,out finalBrake)) {
			// something went wrong.... could not parse variables
			return;
		}
		
		StartCoroutine(AdjustVariablesSmoothly(finalBrake));
	}
	IEnumerator AdjustVariablesSmoothly (float finalBrake) {
		float startBrake = DiskBrakes_m.brake;
		
		float duration = 0.5f;
		float passedTime = 0.0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0,0,1,1);
		while(passedTime < duration) {
			yield return null;
			
			passedTime += Time.deltaTime;
		}
		
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth",new CSGauge.Data("DiskBrakes-Input", finalBrake));
	}
}
