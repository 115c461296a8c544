/*
 * Drives an animated water pump. Start deserializes a list of mechanism records from the XML text
 * asset, instantiates one prefab per record under this object, then keeps a child mechanism. Each
 * frame, Update turns its "RotationLink" by an amount proportional to the shared WaterPump_m.rpm
 * and eases rpm toward WaterPump_m.desiredRPM. It also steers three particle systems so water
 * flows in, swirls outward and leaves as outflow. A numeric slide string posts a gauge update and
 * tweens rpm over half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class WaterPump_c : MonoBehaviour 
{
	public TextAsset mechanismData;			// The .xml to import
	public DHMechanism mechPrefab;			// Prefab model
	
	public ParticleSystem waterIn;
	public ParticleSystem waterSwirl;
	public ParticleSystem waterOut;
	public AnimationCurve maxRadiusOverTheta;
	
	DHMechanism myMech;						// Store a reference to our mechanism	
	public float val;
	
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
		
		//Create Model
		myMech = GetComponentInChildren<DHMechanism>();

	}
	
	void Update()
	{
		if (WaterPump_m.rpm > 0)
		{
			// The step scales with frame time: rpm 5 at 60 fps gives 100 * 5 / 60, about 8.3 per
			// frame.
			float angle = 100f * WaterPump_m.rpm * Time.deltaTime;
			myMech.MoveQ("RotationLink", angle);
		}	
		if (WaterPump_m.rpm != WaterPump_m.desiredRPM)
		{
			// With t = deltaTime * 10, each frame at 60 fps closes about a sixth of the remaining
			// gap, giving an exponential approach.
			WaterPump_m.rpm = Mathf.Lerp(WaterPump_m.rpm, WaterPump_m.desiredRPM, Time.deltaTime * 10f);
		}
		
		HandleIntakeParticles();
	}
	
	void HandleIntakeParticles()
	{
		float rotSpeed = WaterPump_m.rpm / 10f;
		
		// This one buffer is reused for all three systems, so at most 1000 particles per system
		// are read back.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		
		waterIn.emissionRate = rotSpeed * 500;
		var pCount = waterIn.GetParticles(particles);
		
		Vector3 intakeVel = new Vector3(0, 0, rotSpeed * 20);
		
		for (int i = 0; i < pCount; i++)
		{
			particles[i].velocity = intakeVel;
			// Lifetime falls linearly with depth: z = 3 gives 0.5, and z ≥ 6 gives 0.
			var life = 1 - (particles[i].position.z / 6f);
			particles[i].lifetime = Mathf.Clamp(life, 0f, 1f);
		}
		waterIn.SetParticles(particles, pCount);		

		pCount = waterSwirl.GetParticles(particles);
		
		// At rpm 10, rotSpeed is 1, so swirl particles are pushed outward at 15 units per second.
		var maxRad = 15f * rotSpeed;
		
		for (int i = 0; i < pCount; i++)
		{
			var pos = particles[i].position;
			var radius = pos.magnitude;
			var dirToPos = pos.normalized;
			// Zeroing y after normalizing keeps the push horizontal, so particles off the plane
			// move slower than maxRad.
			dirToPos.y = 0;
			particles[i].velocity = dirToPos * maxRad;
			
			// A swirl particle reaching radius 2.7 is removed and replaced by one outflow
			// particle. Below that radius, lifetime is 1 - r/2.7 with a floor of 0.1, so r = 1.35
			// gives 0.5.
			if (radius >= 2.7f)
			{
				particles[i].lifetime = 0f; //kill
				waterOut.Emit(1);			//Create a new water particle
			}
			else
			{
				var lifeProg = Mathf.Clamp(1 - (radius / 2.7f), 0.1f, 1f);
				particles[i].lifetime = lifeProg;
			}
		}
		waterSwirl.SetParticles(particles, pCount);		
		
		pCount = waterOut.GetParticles(particles);		
		
		for (int i = 0; i < pCount; i++)
		{
			// Outflow moves at twice the intake speed and its lifetime reaches zero at z = 10.
			particles[i].velocity = 2 * intakeVel;
			var life = 1 - (particles[i].position.z / 10f);
			particles[i].lifetime = Mathf.Clamp(life, 0f, 1f);
		}
		
		waterOut.SetParticles(particles, pCount);		
	}

	/// <summary>
    /// Applies the variables from presentation slide.
    /// </summary>
    /// <param name="varaiblesToApply">Varaibles to apply.</param>
	void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
	{
		if (string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		float val = 0.0f;
		// Non-numeric text is ignored without changing rpm.
		if (!float.TryParse(varaiblesToApply, out val))
		{
			return;
		}
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("input", val));
		StartCoroutine(AdjustVariablesSmoothly(val));
	}
	
	/// <summary>
    /// Adjusts the variables smoothly.
    /// </summary>
    /// <returns>The variables smoothly.</returns>
    /// <param name="finalRPM">Final RPM.</param>
	IEnumerator AdjustVariablesSmoothly(float finalRPM)
	{
		float startRPM = WaterPump_m.rpm;
		float duration = 0.5f;  // Time for rotation (adjust as needed)
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		while (passedTime < duration) 
		{	
			// The eased fraction runs from 0 to 1. Because the yield comes before time is added,
			// the first frame sets startRPM exactly.
			float val = ac.Evaluate(passedTime / duration);
			WaterPump_m.rpm = Mathf.Lerp(startRPM, finalRPM, val);
			
			// Let Unity do needful
    		yield return null;
			passedTime += Time.deltaTime;
		}
		
		// Set to final
		WaterPump_m.rpm = finalRPM;
	}
}
