using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class ReductionGearbox_c : MonoBehaviour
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
		if(ReductionGearbox_m.rpm > 0)
		{
			float rpm = 100f*ReductionGearbox_m.rpm*Time.deltaTime;
			myMech.MoveQ("InputLink", rpm); 				
		
			rpm *= 0.33870968f;
			myMech.MoveQ("CounterShaftLink", -rpm);
		
			float rpmsshare = rpm*0.3275862f;
			myMech.MoveQ("DriveShaftLink",rpmsshare);
			
			rpm = rpmsshare*0.32786885f;
			myMech.MoveQ("OutputLink_High",-rpm);

			rpm = rpmsshare*40f/100f;
			myMech.MoveQ("IdleShaftLink",-rpm);
			
			rpm *= 24f/100f;
			myMech.MoveQ("OutputLink_Low",rpm);
			
		}
		ReductionGearbox_m.rpm = Mathf.Lerp(ReductionGearbox_m.rpm, ReductionGearbox_m.desiredRPM, Time.deltaTime * 10f);
	}
	
#region Presentation Functions
	
    void SubmitVariablesForPresentationSlide()
    {
		string interactiveVars = ReductionGearbox_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(interactiveVars);
    }
	
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string interactiveVars = ((string)n.data);
		if(string.IsNullOrEmpty(interactiveVars)) return;
		
		//Parse the string - should return one float
		float data;
		if(!float.TryParse(interactiveVars, out data)) return;
		
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data("ReductionGearbox-Input", data) );
	}
	
#endregion
}
