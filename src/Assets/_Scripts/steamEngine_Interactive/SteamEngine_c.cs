/*
 * Builds a DHMechanism from XML and animates a steam engine from one driving joint. Update
 * advances the drive shaft by the rpm, reads its angle back, and sets every other joint, the steam
 * particles and the cylinder volume meshes from that angle, so they stay in step. Slide
 * notifications store rpm and shaft angle as tab-separated text and later restore them. When the
 * restored rpm is not positive, the shaft eases back to the stored angle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class SteamEngine_c : MonoBehaviour 
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	
	public ParticleSystem steamIn_top;
	public ParticleSystem steamIn_bottom;
	public ParticleSystem steamOut_top;
	public ParticleSystem steamOut_bottom;

	public Transform volumeUpper;
	public Transform volumeLower;

	public Color compressionColor;
	public Color expansionColor;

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
		
		myMech = GetComponentInChildren<DHMechanism>();

		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}

	void Update () 
	{		
		if(!Mathf.Approximately(SteamEngine_m.rpm, 0))
		{
			float actualDeg = SteamEngine_m.rpm * Time.deltaTime;
			myMech.MoveQ("DriveShaftLink", actualDeg);
		}

		// Dependent joints are worked out again from the shaft angle each frame rather than moved
		// step by step, so they also follow when the shaft is set directly.
		float	currPos = myMech.GetQ("DriveShaftLink");

		ManageParticles(currPos);
		SetLinkAngle(currPos);
		SetPistonMovement(currPos);

		SetValveLink(currPos);
		SetValveDisplacement(currPos);

		ManageVolumes(currPos);

		// Snapping once within 0.1 lets rpm reach the target exactly, which matters because
		// ManageParticles and AdjustVariablesSmoothly both test for rpm equal to 0.
		if(Mathf.Abs(SteamEngine_m.rpm - SteamEngine_m.desiredRPM) > 0.1f)
		{
			SteamEngine_m.rpm = Mathf.Lerp(SteamEngine_m.rpm, SteamEngine_m.desiredRPM, Time.deltaTime*10);
		}
		else
		{
			SteamEngine_m.rpm = SteamEngine_m.desiredRPM;
		}
	}

	void ManageVolumes(float driveshaftAngle)
	{	
		// A single plus or minus 360 step brings an angle that is within one turn outside 0..360
		// back into range.
		float	ang = driveshaftAngle+37.5f;
		
		if(ang < 0)
		{
			ang += 360;
		}
		else if(ang > 360)
		{
			ang -= 360;
		}	
		
		// This factor goes from 1 at ang 0 to 0 at ang 180; at 1 the upper volume is flattened to
		// 0.029 high and the lower one is full at 0.852.
		float LARF = 0.5f * (Mathf.Cos(ang*Mathf.Deg2Rad) + 1);

		volumeUpper.localScale = Vector3.Lerp(new Vector3(1.856f, 0.764f, 1.856f), new Vector3(1.856f, 0.029f, 1.856f), LARF);
		volumeLower.localScale = Vector3.Lerp(new Vector3(1.856f, 0.1f, 1.856f), new Vector3(1.856f, 0.852f, 1.856f), LARF);

		if(ang < 180)
		{
			volumeLower.GetComponent<Renderer>().material.color = compressionColor;
			volumeUpper.GetComponent<Renderer>().material.color = expansionColor;
		}
		else
		{
			volumeLower.GetComponent<Renderer>().material.color = expansionColor;
			volumeUpper.GetComponent<Renderer>().material.color = compressionColor;
		}

		// The volume links follow half the piston displacement, so this method must run after
		// SetPistonMovement in Update.
		float	pistonDisp = myMech.GetQ("PistonLink");
		myMech.SetQ("LowerVolumeLink", 0.5f*pistonDisp);
		myMech.SetQ("UpperVolumeLink", 0.5f*pistonDisp);
	}

	void ManageParticles(float driveshaftAngle)
	{
		if(SteamEngine_m.rpm == 0)
		{
			steamIn_bottom.Stop();
			steamOut_top.Stop();
			
			steamIn_top.Stop();
			steamOut_bottom.Stop();
		
			return;
		}

		// Steam flow by shaft angle: the top inlet is open between 19 and 109 degrees, the bottom
		// inlet between 195 and 278, and the exhaust switches sides at 144 and 315.
		if(driveshaftAngle > 19 && driveshaftAngle < 109)
		{
			steamIn_top.Play();
		}
		else
		{
			steamIn_top.Stop();
		}

		if(driveshaftAngle > 195 && driveshaftAngle < 278)
		{
			steamIn_bottom.Play();
		}
		else
		{
			steamIn_bottom.Stop();
		}

		if(driveshaftAngle < 144 || driveshaftAngle > 315)
		{
			steamOut_top.Stop();
			steamOut_bottom.Play();
		}
		else
		{
			steamOut_top.Play();
			steamOut_bottom.Stop();
		}
	}

	void SetValveLink(float driveshaftAngle)
	{	
		float	ang = driveshaftAngle + 126;
		
		if(ang < 0)
		{
			ang += 360;
		}
		else if(ang > 360)
		{
			ang -= 360;
		}

		bool mirrored = false;
		// Angles above 180 are reflected to 360 - ang so the Asin formula works on 0..180, and the
		// result is negated afterwards to restore the side.
		if(ang > 180)
		{
			ang = 360 - ang;
			mirrored = true;
		}

		// Law of sines for a triangle with sides 0.145 and 4.916: beta is the angle opposite the
		// shorter side, and pi_beta is the remaining angle.
		float beta =	Mathf.Asin(0.145f*Mathf.Sin(ang*Mathf.Deg2Rad)/4.916f) * Mathf.Rad2Deg;
		float pi_beta = 180 - ang - beta;

		if(mirrored)
		{
			pi_beta *= -1.0f;
		}

		float LARF = pi_beta - 52.63f;
		myMech.SetQ("EccentricLink", LARF);
	}

	void SetValveDisplacement(float driveshaftAngle)
	{	
		float	ang = driveshaftAngle + 126;
		
		if(ang < 0)
		{
			ang += 360;
		}
		else if(ang > 360)
		{
			ang -= 360;
		}

		float LARF =	0.145f * Mathf.Cos(ang*Mathf.Deg2Rad) + 0.08522885f;

		myMech.SetQ("ValveLink", LARF);
	}

	void SetLinkAngle(float driveshaftAngle)
	{	
		float	ang = driveshaftAngle + 37.5f;
		
		if(ang < 0)
		{
			ang += 360;
		}
		else if(ang > 360)
		{
			ang -= 360;
		}

		bool mirrored = false;
		if(ang > 180)
		{
			ang = 360 - ang;
			mirrored = true;
		}


		// Same triangle method with sides 0.75 and 3.745; at ang 90, beta is about 11.55, pi_beta
		// about 78.45, and the joint is set to about -57.05.
		float beta =	Mathf.Asin(0.75f*Mathf.Sin(ang*Mathf.Deg2Rad)/3.745f) * Mathf.Rad2Deg;
		float pi_beta = 180 - ang - beta;

		if(mirrored)
		{
			pi_beta *= -1.0f;
		}

		float LARF = pi_beta - 135.5f;
		myMech.SetQ("ConnectorRodLink", LARF);
	}

	void SetPistonMovement(float driveshaftAngle)
	{	
		float	ang = driveshaftAngle + 37.5f;
		
		if(ang < 0)
		{
			ang += 360;
		}
		else if(ang > 360)
		{
			ang -= 360;
		}	

		// Runs from 0.155 at ang 0 down to -1.345 at ang 180.
		float LARF =	0.75f * Mathf.Cos(ang*Mathf.Deg2Rad) - 0.595f;
		myMech.SetQ("PistonLink", LARF);
	}

	void SubmitVariablesForPresentationSlide()
	{
		// This is the format ApplyVariablesFromPresentationSlide reads back: rpm, a tab, then the
		// shaft angle.
		string varaiblesToSubmit = SteamEngine_m.rpm + "\t" + myMech.GetQ("DriveShaftLink");
		
		PresenterController.use.SubmitInteractiveVariables(varaiblesToSubmit);
	}

	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		string varaiblesToApply = (string)n.data;

		if(string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		string[] splitVars = varaiblesToApply.Split('\t');
		
		if(splitVars.Length != 2)
		{
			return;
		}
		
		float rpmToApply, rotToApply;
		
		if(!float.TryParse(splitVars[0], out rpmToApply) || !float.TryParse(splitVars[1], out rotToApply))
		{
			return;
		}

		// A positive rpm only resets the target, and the shaft keeps its current angle; zero or
		// negative stops the engine and restores the stored angle.
		if(rpmToApply > 0)
		{
			SteamEngine_m.desiredRPM = rpmToApply;
		}
		else
		{
			StartCoroutine(AdjustVariablesSmoothly(rpmToApply, rotToApply));
		}
	}

	IEnumerator AdjustVariablesSmoothly(float finalRPM, float finalQ)
	{
		// SteamEngine_v copies the gauge named SteamEngine-Input into desiredRPM every frame, so
		// that gauge is set to 0 here to match the stop below.
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeImmediate", new CSGauge.Data("SteamEngine-Input", 0));
		
		float	startQ = myMech.GetQ("DriveShaftLink");
		float	duration = 0.5f;
		float	passedTime = 0;
		AnimationCurve ac = AnimationCurve.EaseInOut(0,0,1,1);
		
		SteamEngine_m.desiredRPM = 0;
		
		// Waits until Update's snap brings rpm to exactly 0 before setting the shaft directly.
		while(SteamEngine_m.rpm != 0)
		{
			yield return null;
		}
		
		// Eases the shaft from startQ to finalQ over 0.5 s, and the SetQ after the loop lands it
		// exactly on finalQ.
		while(passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);
			float currQ = Mathf.Lerp(startQ, finalQ, val);
			myMech.SetQ("DriveShaftLink", currQ);
			
			yield return null;
			passedTime += Time.deltaTime;
		}
		
		myMech.SetQ("DriveShaftLink", finalQ);

		// The stored rpm goes back to the gauge, which SteamEngine_v then feeds into desiredRPM.
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("SteamEngine-Input", finalRPM));
	}

}
