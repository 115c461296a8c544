using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class PlanetaryGearbox_c : MonoBehaviour
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	//References
	DHMechanism myMech;
	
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
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	// Update is called once per frame
	void Update ()
	{		
		if(PlanetaryGearbox_m.rpm>0)
		{
			float rpm = PlanetaryGearbox_m.rpm*6f*Time.deltaTime;
			myMech.MoveQ("InputLink", rpm); 				
				
			float outputRPM = rpm/6.4f;
			
			//COMMON CASE moves		
			myMech.MoveQ("OutputLink",outputRPM);
			
			float gearsRPMs = -1f*outputRPM*81f/33f;
			myMech.MoveQ("P1Gear",gearsRPMs);
			myMech.MoveQ("P2Gear",gearsRPMs);
			myMech.MoveQ("P3Gear",gearsRPMs);
		}
		
		PlanetaryGearbox_m.rpm = Mathf.Lerp(PlanetaryGearbox_m.rpm, PlanetaryGearbox_m.desiredRPM, Time.deltaTime * 10f);
	}
	
#region Presentation Functions
	
    void SubmitVariablesForPresentationSlide()
    {
		string interactiveVars = PlanetaryGearbox_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(interactiveVars);
    }
	
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string interactiveVars = ((string)n.data);
		if(string.IsNullOrEmpty(interactiveVars)) return;
		
		//Parse the string - should return one float
		float data;
		if(!float.TryParse(interactiveVars,out data)) return;
		
		PlanetaryGearbox_m.desiredRPM = data;
		
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data("PlanetaryGearbox-Input", data) );
	}
	
#endregion

}
