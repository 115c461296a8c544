/*
 * Animates a V8 engine mechanism built from XML data. Start deserializes a list of mechanism
 * descriptions, instantiates the prefab once per entry under this object, and then builds eight
 * piston models and sixteen rocker models, each bound by link name to the first child mechanism.
 * While the shared V8Engine_m.rpm is positive, Update advances the drive shaft and camshaft joints
 * each frame. Each model then reads the new shaft angle back from the mechanism and sets its
 * dependent joints. The models must be built after SetupFromData, because the piston constructor
 * reads DH parameters from the finished mechanism.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class V8Engine_c : MonoBehaviour 
{
	public TextAsset mechanismData;			// The .xml to import
	public DHMechanism mechPrefab;			// Prefab model
	public AnimationCurve rodDisplacement;
	public float offset;
	public float thetaOffset;
	
	DHMechanism myMech;						// Store a reference to our mechanism
	List<PistonModel> pistons = new List<PistonModel>();
	List<RockerModel> rockers = new List<RockerModel>();
	
	// XML Data Model(s)
	List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
	{
		List<DHMechanism.DHMechanismData> retVal = new List<DHMechanism.DHMechanismData>();
		
		// The whole text asset is deserialized as one list. Malformed XML makes Deserialize throw,
		// and nothing here catches it.
		using(StringReader stringReader = new StringReader(mechanismData.text))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			retVal = (List<DHMechanism.DHMechanismData>)serializer.Deserialize (stringReader);		
		}

		return retVal;
	}
	
	void Start () 
	{
		// Read our Mech Data.
		List<DHMechanism.DHMechanismData> mechDatas = ReadMechDataFromXML();	
	
		// Create Mech(s). 
		foreach (var data in mechDatas) 
		{
			var newMech = Instantiate (mechPrefab) as DHMechanism;
			newMech.transform.parent = transform;
			newMech.SetupFromData(data);
		}
		
		// Only the first DHMechanism found in this object's hierarchy is driven. With several XML
		// entries, the others are created but this script does not animate them.
		myMech = GetComponentInChildren<DHMechanism>();
		
		// Left bank pistons
		pistons.Add(new PistonModel("P1LinkOffest", "P1Link_Connector", "P1Link_Piston", true, myMech));
		pistons.Add(new PistonModel("P3LinkOffest", "P3Link_Connector", "P3Link_Piston", true, myMech));
		pistons.Add(new PistonModel("P5LinkOffest", "P5Link_Connector", "P5Link_Piston", true, myMech));
		pistons.Add(new PistonModel("P7LinkOffest", "P7Link_Connector", "P7Link_Piston", true, myMech));
		
		// Right bank pistons
		pistons.Add(new PistonModel("P2LinkOffest", "P2Link_Connector", "P2Link_Piston", false, myMech));
		pistons.Add(new PistonModel("P4LinkOffest", "P4Link_Connector", "P4Link_Piston", false, myMech));
		pistons.Add(new PistonModel("P6LinkOffest", "P6Link_Connector", "P6Link_Piston", false, myMech));
		pistons.Add(new PistonModel("P8LinkOffest", "P8Link_Connector", "P8Link_Piston", false, myMech));
		
		// Rockers
		rockers.Add(new RockerModel("Rod1a", "Rocker1a", "Valve1a", 0f, 0f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod1b", "Rocker1b", "Valve1b", -92f, -0.025f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod2a", "Rocker2a", "Valve2a", 44f, 0.015f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod2b", "Rocker2b", "Valve2b", 128f, 0.03f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod3a", "Rocker3a", "Valve3a", 301f, -0.01f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod3b", "Rocker3b", "Valve3b", 206f, 0.01f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod4a", "Rocker4a", "Valve4a", 161f, 0.03f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod4b", "Rocker4b", "Valve4b", 246f, 0.015f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod5a", "Rocker5a", "Valve5a", 237f, -0.02f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod5b", "Rocker5b", "Valve5b", 143f, 0.005f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod6a", "Rocker6a", "Valve6a", 101f, 0.03f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod6b", "Rocker6b", "Valve6b", 184f, 0.025f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod7a", "Rocker7a", "Valve7a", 156f, 0.012f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod7b", "Rocker7b", "Valve7b", 55f, -0.01f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod8a", "Rocker8a", "Valve8a", 12f, 0.02f, myMech, rodDisplacement));
		rockers.Add(new RockerModel("Rod8b", "Rocker8b", "Valve8b", 112f, 0.03f, myMech, rodDisplacement));
	}
	
	void Update()
	{
		if (V8Engine_m.rpm > 0)
		{
			// The factor 6 is 360/60 and turns revolutions per minute into degrees per second. At
			// 300 rpm and a 0.02 s frame, the drive shaft turns 36 degrees and the camshaft 18,
			// which keeps the two-to-one ratio.
			float angle = V8Engine_m.rpm * 6 * Time.deltaTime;
			myMech.MoveQ("DriveShaftLink", angle);
			myMech.MoveQ("CamShaftLink", 0.5f * angle);
			
			foreach (var piston in pistons)
			{
				// The models read the accumulated joint value with GetQ after MoveQ, so they see
				// this frame's angle.
				piston.SetPistonAngle(myMech.GetQ("DriveShaftLink"));
			}
			
			foreach (var rocker in rockers)
			{
				rocker.MoveRocker(myMech.GetQ("CamShaftLink"));
			}
		}
	}

	/// <summary>
    /// Applies the variables from presentation slide.
    /// </summary>
    /// <param name="varaiblesToApply">Varaibles to apply.</param>
	void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
	{
		// Null, empty or non-numeric input is ignored. A parsed number becomes the target rpm,
		// reached over half a second.
		if (string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		float val = 0.0f;
		if (!float.TryParse(varaiblesToApply, out val))
		{
			return;
		}
		
		StartCoroutine(AdjustVariablesSmoothly(val));
	}
	
	/// <summary>
    /// Adjusts the variables smoothly.
    /// </summary>
    /// <param name="finalRotation">Final RPM.</param>
	IEnumerator AdjustVariablesSmoothly(float finalRotation)
	{
		// Interpolates from the rpm at the start along an ease-in-out curve. passedTime grows only
		// after each yield, so the loop can exit before the curve reaches 1, and the assignment
		// after the loop sets the exact target.
		float startRotation = V8Engine_m.rpm;
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		while (passedTime < duration) 
		{	
			float val = ac.Evaluate(passedTime / duration);
			V8Engine_m.rpm = Mathf.Lerp(startRotation, finalRotation, val);
			
			yield return null;
			passedTime += Time.deltaTime;
		}
		
		// Set to final
		V8Engine_m.rpm = finalRotation;
	}
	
	/// <summary>
	/// Drives a push rod, its rocker and valve from the camshaft angle.
	/// </summary>
	class RockerModel
	{
		string _rodLinkName;
		string _rockerLinkName;
		string _valveLinkName;
		float _timingOffset;
		float _camMovementOffset;
		DHMechanism _myMech;
		AnimationCurve _displacementCurve;
		
		public RockerModel(string rodLinkName, string rockerLinkName, string valveLinkName, float timingOffset, float camMovementOffset, DHMechanism mech, AnimationCurve displacementCurve)
		{
			_rockerLinkName = rockerLinkName;
			_rodLinkName = rodLinkName;
			_valveLinkName = valveLinkName;
			_timingOffset = timingOffset;
			_camMovementOffset = camMovementOffset;
			_myMech = mech;
			_displacementCurve = displacementCurve;
		}
		
		public void MoveRocker(float camshaftAngle)
		{
			// The curve is evaluated at the raw sum, so angles beyond its keyed range follow the
			// curve's wrap modes.
			float displacement = _displacementCurve.Evaluate(camshaftAngle + _timingOffset);
			// One displacement drives all three joints through fixed gains. A displacement of 0.01
			// gives the rod 0.01 plus its offset, the rocker -3 and the valve -0.0134.
			_myMech.SetQ(_rodLinkName, displacement + _camMovementOffset);
			_myMech.SetQ(_rockerLinkName, displacement * -300f);
			_myMech.SetQ(_valveLinkName, displacement * -1.34f);
		}
	}
	
	/// <summary>
	/// Positions a piston and its connecting rod from the drive shaft angle.
	/// </summary>
	class PistonModel
	{
		public string connectorLinkName;
		public string pistonLinkName;
		
		/// <summary>
		/// lengthA and lengthB are the x components of the connector and offset links' DH
		/// parameters. GetAngleB uses them as triangle sides.
		/// </summary>
		float lengthA;
		float lengthB;
		float thetaOffset;
		float connectorOffset;
		float neutralB;
		bool leftSidePiston;
		DHMechanism myMech;
		
		public float nuetralTheta;
		public float pistonAngle;
		
		public PistonModel(string offsetLink, string connectorLink, string pistonLink, bool leftSide, DHMechanism mech)
		{
			connectorLinkName = connectorLink;
			pistonLinkName = pistonLink;
			leftSidePiston = leftSide;
			myMech = mech;
			
			// The x component of the returned DH vector is taken as the link length and the w
			// component as the joint angle offset.
			Vector4 dhParams = myMech.GetDHParameters(offsetLink);
			lengthB = dhParams.x;
			thetaOffset = dhParams.w;
			
			dhParams = myMech.GetDHParameters(connectorLink);
			lengthA = dhParams.x;
			connectorOffset = dhParams.w;
			
			// Brings a negative offset into 0..360 before the neutral angle is derived from it.
			if (thetaOffset < 0f)
			{
				thetaOffset += 360f;
			}
			
			// The neutral angle is the crank angle at drive shaft zero. The rod angle there
			// becomes neutralB, so the piston joint reads zero in that pose.
			float neutralAngle = 0f;
			if (leftSidePiston)
			{
				neutralAngle = thetaOffset + 51.78f;
				if (neutralAngle > 360f)
				{
					neutralAngle -= 360f;
				}
			}
			else
			{
				neutralAngle = thetaOffset - 51.78f;
				if (neutralAngle < 0f)
				{
					neutralAngle += 360f;
				}
			}
			
			neutralB = GetAngleB(neutralAngle);
			if (neutralAngle > 180f)
			{
				neutralB = -1f * GetAngleB(360f - neutralAngle);
			}
		}
		
		float GetAngleB(float angleA)
		{
			// Law of sines: sin B = lengthB·sin A / lengthA, taken in absolute value so B lies in
			// 0..90 degrees. The ratio must not exceed 1 for Asin to return a number. For example,
			// lengthB/lengthA = 0.5 and A = 90 give B = 30.
			float angleB = Mathf.Asin(Mathf.Abs(lengthB * Mathf.Sin(angleA * Mathf.Deg2Rad) / lengthA));
			return angleB * Mathf.Rad2Deg;
		}
		
		public void SetPistonAngle(float driveShaftQ)
		{
			float angleA = 0f;
			if (leftSidePiston)
			{
				angleA = thetaOffset + driveShaftQ + 51.78f;
			}
			else
			{
				angleA = thetaOffset + driveShaftQ - 51.78f;
			}
			
			// Wraps the crank angle into 0..360. For example, thetaOffset 350 and drive 20 on the
			// left bank give 421.78, which reduces to 61.78.
			while (angleA < 0f)
			{
				angleA += 360f;
			}
			while (angleA > 360f)
			{
				angleA -= 360f;
			}
			
			// Angles past 180 are folded to 360 minus the angle, and the results are negated
			// below, because the absolute value in GetAngleB loses the side.
			bool mirrored = false;
			if (angleA > 180f)
			{
				mirrored = true;
				angleA = 360f - angleA;
			}
			
			float angleB = GetAngleB(angleA);
			// The triangle's angles sum to 180. With A 90 and B 30, C is 60 and the connector
			// angle is -120 minus connectorOffset.
			float angleC = 180f - angleA - angleB;
			float connectorAngle = angleC - 180f - connectorOffset;
			if (mirrored)
			{
				connectorAngle = -angleC - 180f - connectorOffset;
				angleB *= -1f;
			}
			
			myMech.SetQ(connectorLinkName, connectorAngle);
			myMech.SetQ(pistonLinkName, angleB - neutralB);
		}
	}
}
