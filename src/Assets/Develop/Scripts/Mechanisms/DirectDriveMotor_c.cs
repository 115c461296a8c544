/*
 * Builds the direct-drive motor from XML and spins its "Rotation" link each frame at the shared
 * rpm, easing rpm toward desiredRPM. Presenter notifications submit the current rpm. Applying a
 * received rpm posts it to the DirectDrive-Input gauge, whose value DirectDriveMotor_v copies into
 * desiredRPM.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DirectDriveMotor_c : MonoBehaviour {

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

		// Looks up a direct child named "DHMechanism" by name rather than searching for any child
		// component.
		myMech = transform.FindChild("DHMechanism").GetComponent<DHMechanism>() as DHMechanism;

		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
	}

	// Update is called once per frame
	void Update () {
		// Only a positive rpm advances the rotation; at zero or below the link stays still.
		if(DirectDriveMotor_m.rpm > 0) {
			float prevPos = myMech.GetQ("Rotation");
			// Degrees this frame are rpm*6*deltaTime, so 30 rpm over 0.02 s adds 3.6.
			float newPos = prevPos + DirectDriveMotor_m.rpm*6.0f*Time.deltaTime;
			// Wraps the angle so that after a positive step it stays at or below 360; for example,
			// 361.5 becomes 1.5.
			while(newPos > 360.0f) {
				newPos -= 360.0f;
			}
			myMech.SetQ("Rotation",newPos);

		}

		// Lerp with factor deltaTime*10 approaches the target step by step and need not land on it
		// exactly, so this branch can keep running for a while.
		if(DirectDriveMotor_m.rpm != DirectDriveMotor_m.desiredRPM) {
			DirectDriveMotor_m.rpm = Mathf.Lerp(DirectDriveMotor_m.rpm, DirectDriveMotor_m.desiredRPM, Time.deltaTime*10.0f);
		}

	}
	
	
	////// PRESENTER MODE
	
	void SubmitVariablesForPresentationSlide () {
		// Sends the current eased rpm, not the target.
		string s = DirectDriveMotor_m.rpm.ToString();
		
		Debug.Log("set: " + s);
		
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	void ApplyVariablesFromPresentationSlide (Notification n) {
		string varaiblesToApply = (string)n.data;
		if(string.IsNullOrEmpty(varaiblesToApply))
			return;
		
		float finalRPM;
		if(!float.TryParse(varaiblesToApply,out finalRPM)) {
			// something went wrong.... could not parse variables
			return;
		}
		
		// The parsed rpm is forwarded only as a gauge update. It reaches the motor through
		// DirectDriveMotor_v, which copies the gauge value into desiredRPM.
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth",new CSGauge.Data("DirectDrive-Input", finalRPM));
	}
}
