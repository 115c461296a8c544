/*
 * Animates a four-stroke engine model that is built at start from XML mechanism data. Each frame,
 * Update advances the camshaft from the shared FourStroke_m.rpm and makes the crankshaft follow
 * it. It then derives the connecting arm, piston, cylinder volume, valve lifters and gas particles
 * from those two values, and finally eases rpm toward desiredRPM. ManageVolumes must run before
 * ManageParticles, because it stores the cylinder scale that ConstrainParticle clamps against.
 * Presentation notifications read or restore the rpm and camshaft position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using mxml;
using System.Xml.Serialization;
using PelteTo;
using Google2u;
using DHData = DHMechanism.DHMechanismData;

public class FourStroke_c : MonoBehaviour
{
	/// <summary>
	/// Target gas particle count that HandleIntake refills toward.
	/// </summary>
	private const int maxParticleCnt = 100;
	
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	public AnimationCurve lifterCurve;
	public ParticleSystem gasInCylinder;
	public ParticleSystem exhaustEmitter;
	public ParticleSystem intakeEmitter;
	public ParticleSystem sparkEmitter;
	public Transform cylinderVolume;
	Vector3 cylScale;
	DHMechanism myMech;
	/// <summary>
	/// Starts true, so no spark fires until an exhaust phase has cleared it.
	/// </summary>
	bool hasSparked = true;
	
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
		
		// Only one DHMechanism is kept, and every link name used below is looked up on it.
		myMech = this.GetComponentInChildren<DHMechanism>();
		
		NotificationCenter.DefaultCenter().AddObserver(this,"SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this,"ApplyVariablesFromPresentationSlide");
	}

	void Update ()
	{
		if (!Mathf.Approximately(FourStroke_m.rpm,0))
		{
			// rpm times 6 gives degrees per second (360 degrees per revolution over 60 seconds);
			// for example, 50 rpm at 0.02 s per frame adds 6 degrees.
			float dq = FourStroke_m.rpm*6*Time.deltaTime;
			myMech.MoveQ("CamshaftLink",dq);
		}
		
		float camshaftQ = myMech.GetQ("CamshaftLink");
		// The crankshaft turns twice per camshaft turn and in the opposite sense, so a cam value
		// of 90 gives a crank value of -180.
		myMech.SetQ("CrankshaftLink", -2f*camshaftQ);
		
		SetLinkAngle ();
		SetPistonMovement();
		
		ManageVolumes();
		ManageLifters();
		ManageParticles();
		// Eases exponentially at a rate of 10 per second, and snaps to the target once within 0.1,
		// so rpm can reach exactly 0, which AdjustVariablesSmoothly waits for.
		if (Mathf.Abs(FourStroke_m.rpm-FourStroke_m.desiredRPM)>0.1f)
			FourStroke_m.rpm = Mathf.Lerp(FourStroke_m.rpm,FourStroke_m.desiredRPM,Time.deltaTime*10f);
		else
			FourStroke_m.rpm = FourStroke_m.desiredRPM;
	}
	
	void ManageLifters()
	{
		// do intake lifter
		float camQ = myMech.GetQ ("CamshaftLink");
		// Maps the camshaft angle onto the lifter curve's input: 13 gives 0, 75 gives 0.5 and 137
		// gives 1. The rod, rocker and valve then follow the same curve value at fixed ratios.
		float percent = (camQ-13)/124f;
		
		float delta = lifterCurve.Evaluate(percent);

		myMech.SetQ("Rod1Link", delta);
		myMech.SetQ("Rocker1", -60*delta);
		myMech.SetQ("Valve1Link", -0.8f*delta);

		// do exhaust lifter
		percent = (camQ-108)/141f;
		// The exhaust window starts at 108 and spans 141, so a cam value of 249 gives 1.
		delta = lifterCurve.Evaluate(percent);

		myMech.SetQ("Rod2Link", delta);
		myMech.SetQ("Rocker2", -60*delta);
		myMech.SetQ("Valve2Link", -0.8f*delta);
	}
	
	void ManageVolumes()
	{
		float camQ = myMech.GetQ ("CrankshaftLink");
		
		// Uses the same 249 offset as SetLinkAngle and SetPistonMovement, so all three share one
		// phase.
		float delta = camQ + 249f;
		// cosPos runs from 0 to 1: at delta 0 it is 1 and the y scale is 0.150, and at delta 180
		// it is 0 and the scale is 0.835.
		float cosPos = 0.5f*(Mathf.Cos(delta*Mathf.Deg2Rad)+1f);
		cylScale = Vector3.Lerp(new Vector3(1f,0.835f,1f),new Vector3(1f,0.150f,1f),cosPos);
		
		cylinderVolume.localScale = cylScale;
		
		// Reads the piston value that SetPistonMovement set earlier this frame, so this call must
		// stay after it.
		float dql = myMech.GetQ("PistonLink");
		myMech.SetQ("GasLink",-0.5f*dql);
	}
	
	void ManageParticles()
	{
		float camQ = myMech.GetQ("CamshaftLink");
		// Splits the camshaft angle into four 90-degree phases: 300 to 30 is combustion (wrapping
		// through 0), 30 to 120 exhaust, 120 to 210 intake and 210 to 300 compression. For camQ
		// 10, temp is 370 and percent is (370-300)/90 ≈ 0.78.
		if (camQ<30 || camQ>=300)
		{
			float temp = camQ;
			if (camQ<30)
				temp+=360;
			float percent = (temp-300)/90f;
			
			HandleCombustion(percent);
		}
		else if (camQ<120)
		{
			float percent = (camQ-30)/90f;
			HandleExhaust(percent);
		}
		else if (camQ<210)
		{
			HandleIntake ();
		}
		else if (camQ<300)
		{
			float percent = (camQ-210)/90f;
			HandleCompression(percent);
		}
	}
	
	void HandleCompression(float percent)
	{
		// Lifetimes fall from 0.75 to 0.5 across this phase, continuing from intake's 0.75 to 1
		// and handing over to combustion at 0.5.
		float desiredLifetime = 0.75f-0.25f*percent;
		// GetParticles fills at most the array length, so 1000 caps how many particles are
		// adjusted.
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		int partCnt = gasInCylinder.GetParticles(parts);
		
		for (int i=0;i<partCnt;i++)
		{
			parts[i].lifetime = desiredLifetime;
			parts[i] = ConstrainParticle(parts[i]);
		}
		gasInCylinder.SetParticles(parts,partCnt);

		// stop the other particle systems
		intakeEmitter.Stop ();
		sparkEmitter.Stop ();
		exhaustEmitter.Stop();
	}
	
	void HandleCombustion(float percent)
	{
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		int partCnt = gasInCylinder.GetParticles(parts);

		// Lifetimes go from 0.5 down to 0.25; exhaust then takes them from 0.25 to 0.
		float desiredLifetime = 0.5f-0.25f*percent;
		for (int i=0;i<partCnt;i++)
		{
			parts[i].lifetime = desiredLifetime;
			parts[i] = ConstrainParticle(parts[i]);
		}
		gasInCylinder.SetParticles(parts,partCnt);
		
		// stop the other particle systems
		intakeEmitter.Stop ();
		exhaustEmitter.Stop ();
		exhaustEmitter.Clear();
		
		// Plays the spark once per combustion phase; HandleExhaust clears the flag for the next
		// cycle.
		if (!hasSparked)
		{
			sparkEmitter.Play ();
			hasSparked = true;
		}
	}
	
	void HandleExhaust(float percent)
	{
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		int partCnt = gasInCylinder.GetParticles(parts);
		
		float desiredLifetime = 0.25f-0.25f*percent;
		for (int i=0;i<partCnt;i++)
		{
			parts[i].lifetime = desiredLifetime;
			parts[i] = ConstrainParticle(parts[i]);
		}
		gasInCylinder.SetParticles(parts,partCnt);
		
		// stop the other particle systems
		intakeEmitter.Stop ();
		// Starts the emitter only when it is idle, so calling this every frame does not restart
		// it.
		if (!exhaustEmitter.isPlaying)
			exhaustEmitter.Play();
		sparkEmitter.Stop ();
		
		hasSparked = false;
	}
	
	void HandleIntake()
	{
		gasInCylinder.startLifetime = 1f;

		// Refills 10% of the shortfall each frame: with 40 particles, 0.1*(100-40) = 6 are
		// emitted.
		float deltaParticles = 0.1f*(maxParticleCnt-gasInCylinder.particleCount);
		if (deltaParticles>0)
		{
			gasInCylinder.Emit(Mathf.RoundToInt(deltaParticles));
		}

		// do the particles
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		int partCnt = gasInCylinder.GetParticles(parts);
		for (int i=0;i<partCnt;i++)
		{
			float oldLife = parts[i].lifetime;
			// Particles above 0.5 are held between 0.75 and 1 through intake; those at or below
			// 0.5, left from earlier phases, keep their lifetime.
			if (oldLife>0.5f)
				parts[i].lifetime = Mathf.Clamp(oldLife,0.75f,1f);
			parts[i] = ConstrainParticle(parts[i]);
		}
		gasInCylinder.SetParticles(parts,partCnt);
		
		exhaustEmitter.Stop ();
		sparkEmitter.Stop ();
		
		if (!intakeEmitter.isPlaying)
			intakeEmitter.Play ();
	}
	
	/// <summary>
	/// Keeps a particle inside the cylinder. Its horizontal distance from the axis is capped at
	/// 0.8, and its height stays within plus or minus the y scale set by ManageVolumes.
	/// </summary>
	ParticleSystem.Particle ConstrainParticle(ParticleSystem.Particle particle)
	{
		Vector3 newPos = particle.position;
		newPos.y = 0f;
		if (newPos.magnitude>0.8f)
		{
			// Reverses the whole velocity, including its vertical part.
			particle.velocity *= -1f;
			newPos = Vector3.ClampMagnitude(newPos,0.8f);
		}
		
		newPos.y = Mathf.Clamp(particle.position.y,-cylScale.y,cylScale.y);
		particle.position = newPos;
		
		return particle;
	}
	
	void SetLinkAngle()
	{
		float camQ = myMech.GetQ("CrankshaftLink");
		float delta = camQ + 249f;
		
		// Wraps into 0..360 by one turn only.
		if (delta<0)
			delta+=360;
		else if (delta>360)
			delta-=360;
		
		bool left = false;
		// Folds the second half-turn onto the first and records the side, so the angle formula
		// only handles 0..180 and the sign is restored afterwards.
		if (delta>180)
		{
			delta = 360-delta;
			left = true;
		}
		
		// Uses a law-of-sines angle from the 0.705 and 2.004 factors. At delta 90 this is
		// asin(0.352) ≈ 20.6, giving a desiredAngle of 69.4 and a ConnectorArmLink value of 119.2
		// after the 49.83 offset.
		float atan = Mathf.Asin((0.705f*Mathf.Sin (delta*Mathf.Deg2Rad))/2.004f)*Mathf.Rad2Deg;

		float desiredAngle = 180f-delta-atan;
		if (left)
			desiredAngle *= -1f;
		
		float upperOffset = 49.83f;
		float fDelta = desiredAngle+upperOffset;

		myMech.SetQ("ConnectorArmLink",fDelta);
	}
	
	void SetPistonMovement()
	{
		float camQ = myMech.GetQ("CrankshaftLink");
		float delta = camQ + 249f;

		if (delta<0)
			delta+=360;
		else if (delta>360)
			delta-=360;

		// Piston height ranges from -0.4523 at delta 180 to 0.9577 at delta 0.
		float yPos = 0.705f*Mathf.Cos(delta*Mathf.Deg2Rad) + 0.2527f;
		
		myMech.SetQ("PistonLink",yPos);
	}
	
	#region INTERACTIVE PRESENTATION VARIABLES METHODS
	
	void SubmitVariablesForPresentationSlide()
	{
		// Sends rpm and the camshaft value as one tab-separated string, the format
		// ApplyVariablesFromPresentationSlide parses.
		string s = FourStroke_m.rpm+"\t"+myMech.GetQ("CamshaftLink");
		PresenterController.use.SubmitInteractiveVariables(s);
	}
	
	void ApplyVariablesFromPresentationSlide(Notification n)
	{
		// expect the object to be a tab-separated string with two values
		string s = (string)n.data;
		if (string.IsNullOrEmpty(s)) return;
		
		string[] vars = s.Split('\t');
		// Anything other than exactly two tab-separated numbers is ignored without notice.
		if (vars.Length!=2) return;
		
		float rpm,theta;
		
		if (!float.TryParse(vars[0], out rpm) || !float.TryParse(vars[1], out theta))
			return;
		
		StartCoroutine(AdjustVariablesSmoothly(theta,rpm));
	}
	
	/// <summary>
	/// Restores a saved state in order: zero the gauge, stop the engine, ease the camshaft to the
	/// saved angle, then set the gauge back to the saved rpm.
	/// </summary>
	IEnumerator AdjustVariablesSmoothly(float finalQ,float finalRPM)
	{
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeImmediate", new CSGauge.Data("FourStroke-Input",0f));
		// Waits one frame after the immediate gauge update.
		yield return null;
		
		float startQ = myMech.GetQ("CamshaftLink");
		
		float duration = 0.5f;
		float passedTime = 0f;
		
		AnimationCurve ac = AnimationCurve.EaseInOut(0f,0f,1f,1f);
		FourStroke_m.desiredRPM = 0;
		// Update snaps rpm once it is within 0.1 of the zero target, so this loop ends.
		while (FourStroke_m.rpm!=0f)
			yield return null;
		
		while (passedTime<duration)
		{
			// Eases the camshaft over 0.5 seconds, with zero slope at both ends.
			float val = ac.Evaluate(passedTime/duration);
			float currQ = Mathf.Lerp(startQ,finalQ,val);
			myMech.SetQ("CamshaftLink", currQ);
			yield return null;
			
			passedTime += Time.deltaTime;
		}
		
		// Sets the exact final value, because the loop ends once passedTime passes duration,
		// without evaluating the curve at 1.
		myMech.SetQ("CamshaftLink",finalQ);
		yield return null;
		
		// rpm is not set here; it comes back through the input gauge.
		NotificationCenter.DefaultCenter().PostNotification(this,"UpdateGaugeSmooth", new CSGauge.Data("FourStroke-Input",finalRPM));
	}
	#endregion
}
