using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class WormGear_c : MonoBehaviour 
{
	public TextAsset mechanismData;			// The .xml to import
	public DHMechanism mechPrefab;			// Prefab model
	
	DHMechanism myMech;						// Store a reference to our mechanism	
	float wormMultiplier = 0.125f;
	
	// XML Data Model(s)
	List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
	{
		List<DHMechanism.DHMechanismData> retVal = new List<DHMechanism.DHMechanismData>();
		
		using(StringReader stringReader = new StringReader(mechanismData.text))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			retVal = (List<DHMechanism.DHMechanismData>)serializer.Deserialize (stringReader);		
		}

		return retVal;
	}
	
	// Use this for initialization
	void Start () {
		// Read our Mech Data.
		List<DHMechanism.DHMechanismData> mechDatas = ReadMechDataFromXML();	
	
		// Create Mech(s). 
		foreach (var data in mechDatas) 
		{
			var newMech = Instantiate(mechPrefab) as DHMechanism;
			newMech.transform.parent = transform;
			newMech.SetupFromData(data);
		}
		
		//Create Model
		myMech = GetComponentInChildren<DHMechanism>();

		// Notification for data submission.
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		
		// Notification for applying variables.
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	void Update()
	{
		if (WormGear_m.rpm > 0)
		{
			float angle = WormGear_m.rpm * 6 * Time.deltaTime;
			myMech.MoveQ("WormLink", angle);
			myMech.MoveQ("WormBearingsLink", 0.5f * angle);
			
			angle *= wormMultiplier;
			myMech.MoveQ("GearLink", angle);
			myMech.MoveQ("GearBearingsLink", 0.5f * angle);
		}
		
		WormGear_m.rpm = Mathf.Lerp (WormGear_m.rpm, WormGear_m.desiredRPM, Time.deltaTime * 10);
	}

	/// <summary>
    /// Sends our value to the simulation.
    /// </summary>
	void SubmitVariablesForPresentationSlide()
	{
		string varaiblesToStore = WormGear_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(varaiblesToStore);
	}

	/// <summary>
    /// Apply and animate our variables.
    /// </summary>
    /// <param name="n">N.</param>
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string varaiblesToApply = (string)n.data;
		if (string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		float val = 0.0f;
		if (!float.TryParse(varaiblesToApply, out val))
		{
			return;
		}
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("WormGear-Input", val));
	}
}
