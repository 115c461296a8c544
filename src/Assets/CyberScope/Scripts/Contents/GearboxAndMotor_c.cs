/*
 * Builds a gearbox model from XML mechanism data, then each frame turns its motor, upper and
 * output shafts from the shared GearboxAndMotor_m.rpm and eases rpm toward desiredRPM. The shafts
 * are found by child name after the XML objects are created, so those names must exist.
 * Presentation notifications report the rpm or push a new value through the input gauge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using mxml;
using System.Xml.Serialization;
using PelteTo;
using Google2u;
	
public class GearboxAndMotor_c : MonoBehaviour 
{	
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	DHMechanism upperShaft;
	DHMechanism inputShaft;
	DHMechanism outputShaft;
	
	List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
	{
		List<DHMechanism.DHMechanismData> mechData = new List<DHMechanism.DHMechanismData>();
		
		using(StringReader reader = new StringReader(mechanismData.text))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
		}
		return mechData;
	}
	
	void Start ()
	{
		List<DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
		
		foreach (DHMechanism.DHMechanismData d in mechData)
		{
			DHMechanism dhm = (DHMechanism)Instantiate(mechPrefab);
			dhm.transform.parent = this.transform;
			dhm.SetupFromData(d);
		}
		
		upperShaft = transform.FindChild("UpperShaft").GetComponent<DHMechanism>();
		outputShaft = transform.FindChild("OutputShaft").GetComponent<DHMechanism>();
		inputShaft = transform.FindChild("MotorShaft").GetComponent<DHMechanism>();
		
		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
	}
	
	void Update ()
	{
		if (GearboxAndMotor_m.rpm>0)
		{
			// Gives 6 degrees per second per rpm; at 60 rpm and 0.02 s per frame that is 7.2
			// degrees.
			float moveAmnt = GearboxAndMotor_m.rpm*6*Time.deltaTime;
			
			float unitComponent = inputShaft.GetQ ("Rotation")+moveAmnt;
			// Keeps each shaft angle within 0..360.
			while (unitComponent>360)
				unitComponent-=360;
			
			inputShaft.SetQ("Rotation", unitComponent);
			
			// The upper shaft turns the opposite way at 19/119 of motor speed, and the output
			// turns the same way as the motor at a further 4/11. At 60 rpm the shafts turn 360,
			// 57.5 and 20.9 degrees per second.
			moveAmnt = moveAmnt*19f/119f;
			
			unitComponent = upperShaft.GetQ ("Rotation")-moveAmnt;
			while (unitComponent<0)
				unitComponent+=360;
			
			upperShaft.SetQ("Rotation", unitComponent);
			
			moveAmnt *= 4f/11f; // output 
			
			unitComponent = outputShaft.GetQ("Rotation")+moveAmnt;
			while (unitComponent>360)
				unitComponent-=360;
			
			outputShaft.SetQ("Rotation", unitComponent);
		}
		
		// There is no snap to the target here, unlike FourStroke_c.
		GearboxAndMotor_m.rpm = Mathf.Lerp(GearboxAndMotor_m.rpm,GearboxAndMotor_m.desiredRPM,Time.deltaTime*10f);
	}
	
	#region INTERACTIVE PRESENTATION VARIABLES METHODS
	
	void SubmitVariablesForPresentationSlide()
	{
		string s = GearboxAndMotor_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string s = (string)n.data;
		if (string.IsNullOrEmpty(s)) return;
		float rpm;		
		if (!float.TryParse(s, out rpm))
			return;
		// Sends the value to the input gauge instead of setting rpm; GearboxAndMotor_v then copies
		// it into desiredRPM.
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth", new CSGauge.Data("GearboxAndMotor-Input",rpm));
	}
	#endregion
}
