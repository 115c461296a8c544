/*
 * Builds a manual-transmission model from XML data and drives its joints from the shared values in
 * ManualTrans_m. Start deserializes a list of DHMechanismData from the TextAsset, spawns one
 * mechPrefab per entry under this transform, then caches the first DHMechanism child and the
 * reverse spring transform. VariableChange runs once in Start and again on every
 * ManualTrans_m.VariableChange event. It positions the shifter and forks from the gear value and
 * sorts that value into a gear. Update then spins the shafts each frame using that gear and eases
 * rpm and gear toward their desired values, which two presentation notifications read and write as
 * tab-separated text.
 */
using UnityEngine;
using System;

public class ManualTrans_c : MonoBehaviour
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	
	public float offset = 1.0f;
	
	public AnimationCurve shifterRotation;
	public AnimationCurve shifterDisplacement;
	
	enum InGear {none, first, second, third, fourth, fifth, reverse};
	/// <summary>
	/// Only VariableChange sets this, from bands of the gear value; Update reads it to choose the
	/// ratio that feeds OutputLink.
	/// </summary>
	InGear inGear = InGear.none;
	
	/// <summary>
	/// Ratios are multiplied onto the per-frame input step: an input step of 10 moves the lower
	/// shaft by -7.74 and first gear's link by 10*0.7741935*0.4375 ≈ 3.39.
	/// </summary>
	float inputToLower = 0.7741935f;
	float firstRatio = 0.4375f;
	float secondRatio = 0.6666667f;
	float thirdRatio = 0.96666664f;
	float fifthRatio = 1.7142857f;
	float idleRatio = 0.9375f;
	float reverseRatio = 0.53571427f;
		
	DHMechanism myMech;
	Transform revSpring;
	Vector3 springCompressedScale;
	Vector3 springExtendedScale;
	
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
		
		// The empty list created first is always replaced by the deserialized one; malformed XML
		// throws from Deserialize instead of returning.
		return mechDataList;
	}
	
	// Use this for initialization
	void Start ()
	{
		System.Collections.Generic.List <DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
		foreach(DHMechanism.DHMechanismData data in mechData)
		{
			// Parenting each spawned mechanism under this transform is what lets the
			// GetComponentInChildren and FindChild lookups below reach it.
			DHMechanism mech = GameObject.Instantiate(mechPrefab) as DHMechanism;
			mech.transform.parent = transform;
			mech.SetupFromData(data);
		}
		
		//Find the mechanism
		myMech = GetComponentInChildren<DHMechanism>();
		revSpring = transform.FindChild("Shaft_Rev_5th_Spring_M");
		// Only z is swung, between 0.155 when compressed and 0.197 when extended; x and y keep the
		// scene's scale.
		springExtendedScale = revSpring.localScale;
		springExtendedScale.z = .197f;
		springCompressedScale = springExtendedScale;
		springCompressedScale.z = .155f;
		
		// Subscribing keeps later changes flowing, and the direct call sets the first pose and
		// inGear before Update runs. OnDestroy removes the handler so the static event stops
		// calling this object.
		ManualTrans_m.VariableChange += VariableChange;
		VariableChange();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	void OnDestroy()
	{
		ManualTrans_m.VariableChange -= VariableChange;
	}
	
	void VariableChange()
	{
		// Both curves are sampled at the same gear value, so one scalar drives the whole shifter
		// linkage; the gearshift links reuse the results with fixed scale factors.
		float gearRot = shifterRotation.Evaluate(ManualTrans_m.gear);
		myMech.SetQ("ShifterLinkRotate",gearRot);
		float gearTrans = shifterDisplacement.Evaluate(ManualTrans_m.gear);
		myMech.SetQ("ShifterLinkTrans",gearTrans);
		myMech.SetQ("GearShift1", gearTrans * -218);
		myMech.SetQ("GearShift2", gearRot * -0.08f);
		
		//1st or 2nd gear shift
		if(ManualTrans_m.gear <= 0.3f)
			myMech.SetQ("Fork1_2Link", gearTrans);
		else
			myMech.SetQ("Fork1_2Link", 0);
		
		//3rd or 4th gear shift
		if(ManualTrans_m.gear >= 0.35f && ManualTrans_m.gear <= 0.65f)
			myMech.SetQ("Fork4_3Link",gearTrans);
		else
			myMech.SetQ("Fork4_3Link", 0);
		
		//5th or Rev gear shift
		if(ManualTrans_m.gear >= 0.7f)
		{
			// A gear value of 0.7 or more selects the 5th/reverse rail. Negative travel moves the
			// 5th fork and holds the spring compressed, while other travel moves the idler and
			// stretches the spring.
			myMech.SetQ("SideLeverLink",gearTrans * -118);
			if(gearTrans < 0f)
			{
				myMech.SetQ("Fork5Link",gearTrans * -1.57f);
				myMech.SetQ("IdleLinkTrans",0f);
				revSpring.localScale = springCompressedScale;
			}
			else
			{
				myMech.SetQ("Fork5Link",0f);
				myMech.SetQ("IdleLinkTrans",gearTrans * -2.32f);
				Vector3 thisScale = revSpring.localScale;
				// Spring length follows travel: with offset 1 and gearTrans 0.02, z = 0.175, and
				// zero travel gives the compressed 0.155.
				thisScale.z = gearTrans * offset + .155f;
				revSpring.localScale = thisScale;
			}		
		}
		else
		{
			myMech.SetQ("SideLeverLink",0f);
			myMech.SetQ("Fork5Link",0f);
			revSpring.localScale = springCompressedScale;
		}
		
		//what gear are we in
		if(ManualTrans_m.gear < .088f)
		{
			inGear = InGear.first;
		}
		else if(ManualTrans_m.gear > .110f && ManualTrans_m.gear < .300f)
		{
			inGear = InGear.second;
		}
		else if(ManualTrans_m.gear > .36f && ManualTrans_m.gear < .50f)
		{
			inGear = InGear.third;
		}
		else if(ManualTrans_m.gear > .510f && ManualTrans_m.gear < .624f)
		{
			inGear = InGear.fourth;
		}
		else if(ManualTrans_m.gear > .74f && ManualTrans_m.gear < .870f)
		{
			inGear = InGear.fifth;
		}
		else if(ManualTrans_m.gear > .895f)
		{
			inGear = InGear.reverse;
		}
		else
		{
			// Reached in the gaps between bands and at exact edges, e.g. gear 0.1, 0.3 or 0.7, so
			// a shift in transit gives no output rotation.
			inGear = InGear.none;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{		
	
		// The step scales with frame time: rpm 1000 at deltaTime 0.02 moves the input link by 120
		// this frame.
		float rpm = ManualTrans_m.rpm*6f*Time.deltaTime;
		myMech.MoveQ("InputLink", rpm); 
					
		float lowerRPM = -1f*rpm*inputToLower;
		myMech.MoveQ("BottomShaftLink", lowerRPM);
		myMech.MoveQ("Syncro5Link", lowerRPM);
		myMech.MoveQ("Gear1Link", -1f*lowerRPM*firstRatio);
		myMech.MoveQ("Gear2Link", -1f*lowerRPM*secondRatio);
		myMech.MoveQ("Gear3Link", -1f*lowerRPM*thirdRatio);
		
		//SPECIAL CASES for each gear
		float outputRPM = 0f;
		// Fourth passes the input step straight through, and the other gears take the lower-shaft
		// step through their ratio. Reverse drops the sign flip so the output turns opposite to
		// the forward gears while the idler spins; with none, outputRPM stays 0.
		if(inGear == InGear.first)
			outputRPM = -1f*lowerRPM*firstRatio;
		else if(inGear == InGear.second)
			outputRPM = -1f*lowerRPM*secondRatio;
		else if(inGear == InGear.third)
			outputRPM = -1f*lowerRPM*thirdRatio;
		else if(inGear == InGear.fourth)
			outputRPM = rpm;
		else if(inGear == InGear.fifth)
			outputRPM = -1f*lowerRPM*fifthRatio;
		else if(inGear == InGear.reverse)
		{
			myMech.MoveQ("IdleLinkRotate",-1f*lowerRPM*idleRatio);
			outputRPM = lowerRPM*reverseRatio;
		}
			
		myMech.MoveQ("OutputLink", outputRPM);
		
		//COMMON CASE moves	
		myMech.MoveQ("Syncro1_2Link",outputRPM);
		myMech.MoveQ("Syncro3_4Link",outputRPM);
		// Dividing the output by fifthRatio makes Gear5Link equal lowerRPM in fifth, matching
		// Syncro5Link.
		myMech.MoveQ("Gear5Link",-1f*outputRPM/fifthRatio);
		
		// Easing comes after the moves, so new targets show on the next frame. Mathf.Lerp clamps
		// its factor, so frames of 0.1 s or longer jump straight to the target.
		ManualTrans_m.rpm = Mathf.Lerp(ManualTrans_m.rpm, ManualTrans_m.desiredRPM, Time.deltaTime * 10f);
		ManualTrans_m.gear = Mathf.Lerp(ManualTrans_m.gear, ManualTrans_m.desiredGear, Time.deltaTime*10f);
	}
	
	
	
#region Presentation Functions
	
    void SubmitVariablesForPresentationSlide()
    {
		// The order and tab separator here are what ApplyVariablesFromPresentationSlide splits and
		// parses.
		string interactiveVars = ManualTrans_m.gear.ToString() + "\t" + ManualTrans_m.rpm.ToString();
		PresenterController.use.SubmitInteractiveVariables(interactiveVars);
    }
	
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string interactiveVars = ((string)n.data);
		if(string.IsNullOrEmpty(interactiveVars)) return;
		
		//Parse the string - should return two floats
		string[] array = interactiveVars.Split(new char[]{'\t'});
		// Anything but exactly two fields, or a field that fails to parse, leaves the targets
		// unchanged.
		if(array.Length != 2) return;
		
		float data1, data2;
		if(!float.TryParse(array[0],out data1) || !float.TryParse(array[1],out data2)) return;
		
		// Only the targets are set; Update eases the live gear and rpm toward them.
		ManualTrans_m.desiredGear = data1;
		ManualTrans_m.desiredRPM = data2;
		
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data("ManualTrans-Input", data2) );
	}
	
#endregion
}
