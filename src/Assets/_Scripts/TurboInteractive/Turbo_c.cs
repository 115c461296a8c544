/*
 * Builds a DHMechanism from XML, spins its shaft joint from Turbo_m.rpm, and drives six particle
 * systems whose emission, velocity and lifetime follow that rpm. Each frame the particles are read
 * into a buffer and given velocities, either along z or radial. Their lifetimes are then set from
 * their positions, so they die at fixed distances. After that, rpm eases toward
 * Turbo_m.desiredRPM.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class Turbo_c : MonoBehaviour 
{
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;
	
	public ParticleSystem turbineIn;
	public ParticleSystem turbineSwirl;
	public ParticleSystem turbineOut;

	public ParticleSystem compressorIn;
	public ParticleSystem compressorSwirl;
	public ParticleSystem compressorOut;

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
	}
	
	void Update () 
	{		
		// rpm times 6 gives degrees per second, and the minus sign reverses the shaft's direction.
		float actualDeg = -1 * Turbo_m.rpm * 6 * Time.deltaTime;

		myMech.MoveQ("ShaftLink", actualDeg);

		HandleIntakeParticles();
		HandleExhaustParticles();


		Turbo_m.rpm = Mathf.Lerp(Turbo_m.rpm, Turbo_m.desiredRPM, Time.deltaTime*10);
	}

	void HandleExhaustParticles()
	{
		float	rpmRatio = Turbo_m.rpm / 100.0f;
		
		// GetParticles copies at most the buffer's 1000 entries; the same buffer is reused for
		// each system, and SetParticles writes back only the count just read.
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		
		// At 100 rpm the ratio is 1 and the system emits 500 particles per second; at 0 rpm
		// emission stops.
		turbineIn.emissionRate = rpmRatio * 500;
		int numOfParticles = turbineIn.GetParticles(parts);
		
		Vector3 vel = new Vector3(0, 0, (Turbo_m.rpm)*0.4f);
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			parts[i].velocity = vel;
			
			// A remaining lifetime of 0 removes the particle, so particles past z 6.5 die, and one
			// at z 3.25 keeps 0.5.
			float life = 1-parts[i].position.z/6.5f;
			parts[i].lifetime = Mathf.Clamp(life, 0, 1);
		}
		
		turbineIn.SetParticles(parts, numOfParticles);
		
		
		
		numOfParticles = turbineSwirl.GetParticles(parts);
		
		// The negative factor sends swirl particles toward the origin; life (m-1)/4 ends them at
		// radius 1 and is 1 at radius 5 and beyond.
		float swirlVelConst = -0.08f * Turbo_m.rpm;
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			Vector3 pos = parts[i].position;
			Vector3 dir = pos.normalized;
			parts[i].velocity = dir * swirlVelConst;
			
			float m = pos.magnitude;
			float life = (m-1)/4;
			
			parts[i].lifetime = Mathf.Clamp(life, 0, 1);
		}
		
		turbineSwirl.SetParticles(parts, numOfParticles);
		
		
		
		numOfParticles = turbineOut.GetParticles(parts);
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			parts[i].velocity = vel;
			
			float life = 1-parts[i].position.z/25f;
			parts[i].lifetime = Mathf.Clamp(life, 0, 1);
		}
		
		turbineOut.SetParticles(parts, numOfParticles);
	}

	void HandleIntakeParticles()
	{
		float	rpmRatio = Turbo_m.rpm / 100.0f;
		
		ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1000];
		
		compressorIn.emissionRate = rpmRatio * 500;
		int numOfParticles = compressorIn.GetParticles(parts);
		
		Vector3 vel = new Vector3	(0, 0, (Turbo_m.rpm) * 0.2f);
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			parts[i].velocity = vel;
			
			float life = 1-parts[i].position.z/13.43f;
			parts[i].lifetime = Mathf.Clamp(life, 0, 1);
		}
		
		compressorIn.SetParticles (parts, numOfParticles);
		
		
		numOfParticles = compressorSwirl.GetParticles(parts);
		
		float swirlVelConst = 0.1f * Turbo_m.rpm;
		
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			Vector3 pos = parts[i].position;
			float m = pos.magnitude;
			
			Vector3 dir = pos.normalized;
			// Zeroing y keeps the outward swirl in the x-z plane.
			dir.y = 0;
			parts[i].velocity = dir * swirlVelConst;
			
			// Swirl particles that reach radius 3.5 are removed and replaced by one emitted outlet
			// particle, which hands the flow on; below that radius the 0.1 floor keeps them alive
			// until they get there.
			if(m >= 3.5f)
			{
				parts[i].lifetime = 0;
				
				compressorOut.Emit(1);
			}
			else
			{
				float life =  Mathf.Clamp(1-m/3.5f, 0.1f, 1);
				parts[i].lifetime = life;
			}
		}
		
		compressorSwirl.SetParticles(parts, numOfParticles);
		
		numOfParticles = compressorOut.GetParticles(parts);
		
		for(int i = 0; i < numOfParticles; ++i)
		{
			// Outlet particles move at twice the intake speed, 0.4 times rpm along z.
			parts[i].velocity = 2*vel;

			float life = 1-parts[i].position.z/10f;
			parts[i].lifetime = Mathf.Clamp(life, 0, 1);
		}
		
		compressorOut.SetParticles(parts, numOfParticles);
	}
	
	/// <summary>
	/// Takes a single number as the rpm target; empty or unparsable text leaves the target
	/// unchanged.
	/// </summary>
	void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
	{
		if(string.IsNullOrEmpty(varaiblesToApply))
		{
			return;
		}
		
		float rpmToApply;
		
		if(!float.TryParse(varaiblesToApply, out rpmToApply))
		{
			return;
		}
		
		Turbo_m.desiredRPM = rpmToApply;
	}

}
