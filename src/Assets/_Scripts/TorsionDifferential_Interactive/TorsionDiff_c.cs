/*
 * Builds a DHMechanism from XML and moves its joints each frame from the shared TorsionDiff_m
 * state, splitting the input rotation between two outputs and two sets of worms according to the
 * bias. After moving the joints, Update eases rpm and bias toward their targets, so the next
 * frame's motion uses the smoothed values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class TorsionDiff_c : MonoBehaviour 
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	public float wormToPinion;
	
	DHMechanism	myMech;
	
	List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
	{
		List<DHMechanism.DHMechanismData> testMechList = new List<DHMechanism.DHMechanismData>();
		
		using(StringReader sr = new StringReader(mechanismData.text))
		{
			XmlSerializer ser = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			testMechList = (List<DHMechanism.DHMechanismData>)ser.Deserialize(sr);
		}
		
		return testMechList;
	}	
	
	void Start () 
	{
		// generate the mechanism from data
		List <DHMechanism.DHMechanismData>	dataList = ReadMechDataFromXML();	
		
		foreach(DHMechanism.DHMechanismData d in dataList)
		{
			DHMechanism newMech = Instantiate(mechPrefab) as DHMechanism;
			newMech.transform.parent = this.transform;
			newMech.SetupFromData(d);
		}
		
		// GetComponentInChildren returns a single DHMechanism from this object or its children, so
		// only that one gets the joint moves below.
		myMech = GetComponentInChildren<DHMechanism>();
	}
	
	void Update () 
	{
		// One rpm is 6 degrees per second, so at 30 rpm and a 0.02 s frame the input turns 3.6
		// degrees.
		float actualDeg =  TorsionDiff_m.rpm * 6 * Time.deltaTime;
		
		myMech.MoveQ("InputRotation", actualDeg);
		myMech.MoveQ("InputDriveLink", -actualDeg * 3.6f);
		
		// At bias 0.5 both outputs turn as far as the input, and at bias 1 the left output takes
		// twice the input while the right takes none.
		float leftOutDeg = Mathf.Lerp(0, actualDeg * 2, TorsionDiff_m.bias);
		myMech.MoveQ("OutputLeft", leftOutDeg);
		
		float rightOutDeg = Mathf.Lerp(0, actualDeg * 2, 1-TorsionDiff_m.bias);
		myMech.MoveQ("OutputRight", rightOutDeg);
		
		// The worms stay still at bias 0.5 and turn by twice the input step at either end of the
		// bias range, with left and right worms turning in opposite directions.
		float wormAmount = Mathf.Lerp(-actualDeg, actualDeg, TorsionDiff_m.bias);
		float wormDeg = wormAmount*2;
				
		myMech.MoveQ("LeftWorm1", wormDeg);
		myMech.MoveQ("LeftWorm2", wormDeg);
		myMech.MoveQ("LeftWorm3", wormDeg);
		
		myMech.MoveQ("RightWorm1", -wormDeg);
		myMech.MoveQ("RightWorm2", -wormDeg);
		myMech.MoveQ("RightWorm3", -wormDeg);

		// With deltaTime*10 as the blend factor, the gap closes by that fraction each frame, and
		// frames of 0.1 s or longer jump straight to the target because Lerp clamps its factor.
		TorsionDiff_m.rpm = Mathf.Lerp(TorsionDiff_m.rpm, TorsionDiff_m.desiredRPM, Time.deltaTime*10);
		TorsionDiff_m.bias = Mathf.Lerp(TorsionDiff_m.bias, TorsionDiff_m.desiredBias, Time.deltaTime*10);
	}	

	/// <summary>
	/// Expects two tab-separated numbers, bias first and rpm second; empty text, a different field
	/// count or a parse failure leaves the state unchanged.
	/// </summary>
	void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
	{
		if(string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		string[] splitVars = varaiblesToApply.Split('\t');
		
		if(splitVars.Length != 2)
		{
			return;
		}
		
		float Vout, Vinit;
		
		if(!float.TryParse(splitVars[0], out Vout) || !float.TryParse(splitVars[1], out Vinit))
		{
			return;
		}

		TorsionDiff_m.desiredRPM = Vinit;
		TorsionDiff_m.desiredBias = Vout;
	}
}
