/*
 * Builds a rack-and-pinion model from XML data and sets three joints from the shared rotation in
 * RackAndPinion_m. Start deserializes the mechanism list, spawns one mechPrefab per entry under
 * this transform and caches the first DHMechanism child. It then subscribes ChangeInVariables to
 * RackAndPinion_m.VariableChange, and OnDestroy unsubscribes it. Presentation notifications submit
 * the rotation as text and turn a received rotation into a gauge percentage.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

public class RackAndPinion_c : MonoBehaviour
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	//References
	DHMechanism myMech;

	//Internal Variables
	float transMultiplier = -0.0443f;
	
	//Reading mechData from XML File
	System.Collections.Generic.List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
	{
		//Create the list for all the DHMechanism.DHMechanismData
		System.Collections.Generic.List <DHMechanism.DHMechanismData> mechDataList = new System.Collections.Generic.List<DHMechanism.DHMechanismData>();
		
		//Read all the text in the TextAsset into a string reader
		using (System.IO.StringReader SR = new System.IO.StringReader(mechanismData.text))
		{
			//Create the serializer for the type of Data Class
			System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.Generic.List <DHMechanism.DHMechanismData>));
			
			//Use the serializer to create the DHMechanism classes for all the DHMechanismData
			mechDataList =  (System.Collections.Generic.List <DHMechanism.DHMechanismData>)mySerializer.Deserialize(SR);
		}
		
		return mechDataList;
	}
	
	// Use this for initialization
	void Start ()
	{
		System.Collections.Generic.List <DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
		foreach(DHMechanism.DHMechanismData data in mechData)
		{
			DHMechanism mech = GameObject.Instantiate(mechPrefab) as DHMechanism;
			mech.transform.parent = transform;
			mech.SetupFromData(data);
		}
		
		//Find the mechanism
		myMech = GetComponentInChildren<DHMechanism>();
		
		// No immediate call follows, so the joints keep their spawned pose until the first
		// VariableChange event.
		RackAndPinion_m.VariableChange += ChangeInVariables;
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	void OnDestroy()
	{
		RackAndPinion_m.VariableChange -= ChangeInVariables;
	}
	
	void ChangeInVariables()
	{
		myMech.SetQ("Rotation", RackAndPinion_m.rotation);

		// The bearing turns at half the rotation; rotation 100 gives 50.
		myMech.SetQ("BearingLink", 0.5f*RackAndPinion_m.rotation);
		
		// Rack travel is linear in rotation: rotation 100 gives translation -4.43.
		myMech.SetQ("Translation", RackAndPinion_m.rotation*transMultiplier);
	}
	
#region Presentation Functions
	
    void SubmitVariablesForPresentationSlide()
    {
		string interactiveVars = RackAndPinion_m.rotation.ToString();
		PresenterController.use.SubmitInteractiveVariables(interactiveVars);
    }
	
	void ApplyVariablesFromPresentationSlide (Notification n)
	{
		string interactiveVar = ((string)n.data);
		if(string.IsNullOrEmpty(interactiveVar)) return;
		
		//Get the float value
		float data;
		// Empty or unparsable input is ignored and no coroutine starts.
		if(!float.TryParse(interactiveVar,out data)) return;
		
		float percent;
		// Both branches compute 50 + 50*data/140, mapping -140..140 onto 0..100 with 0 at 50: data
		// 70 gives 75 and data -70 gives 25.
		if(data>0) 
		{
			float pos = data/140f;
			percent = 50f*pos + 50f;
		}
		else if(data<0)
		{
			float neg = data/-140f;
			percent = 50f - 50f*neg;
		}
		else
		{
			percent = 50f;
		}
		
		StartCoroutine(AdjustVariablesSmoothly(percent));
	}
	
	IEnumerator AdjustVariablesSmoothly(float finalRotation)
	{
		float startRotation = RackAndPinion_m.rotation;
		
		float duration = 0.5f;
		float passedTime = 0f;
		
		AnimationCurve ac = AnimationCurve.EaseInOut( 0f, 0f, 1f, 1f);
		
		// The loop only yields frames until 0.5 s of frame time has passed, then falls through to
		// post once.
		while(passedTime < duration)
		{
			yield return null;
			
			passedTime += Time.deltaTime;
		}
		
		// The value posted is the percentage computed in ApplyVariablesFromPresentationSlide, not
		// the raw rotation.
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data("RackAndPinion-Input", finalRotation) );
	}
	
#endregion
}
