/*
 * Builds a two-stroke engine mechanism from XML data and animates its crank, connecting rod,
 * piston, cylinder volume and gas particles from TwoStroke_m. Each frame Update advances the drive
 * shaft by rpm. SetLinkAngle, SetPistonMovement and ManageVolumes then each derive a crank angle
 * (shaft + 153 degrees), set the linkage and pick the cycle stage. The stage sets particle
 * lifetimes and decides which emitters play, and cylScale, written in ManageVolumes, bounds the
 * gas particles in ConstrainParticle. Presentation handlers save rpm and the shaft angle, and
 * restore them by stopping the engine and easing the shaft into place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class TwoStroke_c : MonoBehaviour {
	
	public TextAsset mechanismData;
	public DHMechanism mechPrefab;

	public ParticleSystem gasInCylinder;
	public ParticleSystem exhaustEmitter;
	public ParticleSystem intake1;
	public ParticleSystem intake2;
	public ParticleSystem bottomIntake;

	public ParticleSystem spark;

	public Transform cylinderVolume;
	/// <summary>
	/// The latest cylinder scale; its y value also limits particle height in ConstrainParticle.
	/// </summary>
	private Vector3 cylScale;
	
	enum CycleStage { Intake, Compression, Combustion, Exhaust, None };
	/// <summary>
	/// None marks that no stage has been seen yet; ManageVolumes replaces it on its first call, so
	/// no emitter transition fires then.
	/// </summary>
	private CycleStage previousStage = CycleStage.None;

	// -----------------------------------------------------------
	// Read the data file and create mechanism
	// -----------------------------------------------------------
	private List<DHMechanism.DHMechanismData> ReadMechDataFromXML() {
		var mechData = new List<DHMechanism.DHMechanismData>();
		using (StringReader stringReader = new StringReader(mechanismData.text)) {
			// Create an instance of the XmlSerializer specifying type.
			XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
			mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(stringReader);
		}
		return mechData;
	}
	
	DHMechanism	myMech;
	
	// Use this for initialization
	void Start () {
		
		var dhData = ReadMechDataFromXML();
		
		foreach (var d in dhData) {
			var mech = GameObject.Instantiate(mechPrefab);
			mech.transform.parent = this.transform;
			mech.SetupFromData(d);
		}
		
		// Takes the first DHMechanism found on this object or its children, so every named joint
		// used below must belong to that one mechanism.
		myMech = GetComponentInChildren<DHMechanism>();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Mathf.Approximately(TwoStroke_m.rpm, 0f) == false)
		{
			// Degrees turned this frame: at 60 rpm and a 0.02 s frame the shaft turns 7.2 degrees.
			float theta = (TwoStroke_m.rpm * 360f) * (1f/60f) * Time.deltaTime;
			myMech.MoveQ("DriveShaftLink", theta);
		}

		float driveShaftAngle = myMech.GetQ ("DriveShaftLink");
		// Order matters: SetPistonMovement writes PistonLink, which ManageVolumes reads to place
		// the volume link.
		this.SetLinkAngle(driveShaftAngle);
		this.SetPistonMovement(driveShaftAngle);
		this.ManageVolumes(driveShaftAngle);

		// Eases toward the target but snaps once within 0.1 rpm, so rpm can reach exactly 0, which
		// AdjustVariablesSmoothly waits for.
		if (Mathf.Abs(TwoStroke_m.rpm - TwoStroke_m.desiredRPM) > 0.1f)
		{
			TwoStroke_m.rpm = Mathf.Lerp (TwoStroke_m.rpm, TwoStroke_m.desiredRPM, Time.deltaTime * 10);
		}
		else
		{
			TwoStroke_m.rpm = TwoStroke_m.desiredRPM;
		}
	}

	void ManageVolumes(float driveshaftAngle) {
		
		// The crank angle is the shaft angle plus 153 degrees, folded once into 0–360.
		float crankAngle = driveshaftAngle + 153f;
		if (crankAngle < 0f)
			crankAngle += 360f;
		else if (crankAngle > 360f)
			crankAngle -= 360f;
		// percent is 1 at crank 0 and 0 at crank 180, so the cylinder's y scale runs from 0.04 at
		// crank 0 to 1.15 at crank 180; at crank 90 it is about 0.595.
		float percent = 0.5f * (Mathf.Cos(crankAngle * Mathf.Deg2Rad) + 1f);
		cylScale = Vector3.Lerp(new Vector3 (2.4f,1.15f,2.4f), new Vector3 (2.4f,0.04f,2.4f), percent);
		cylinderVolume.localScale = cylScale;
		
		float pistonLink = myMech.GetQ ("PistonLink");
		// The volume link moves half as far as the piston, in the opposite direction.
		myMech.SetQ ("VolumeLink", -0.5f * pistonLink);

		// The stages split the turn: combustion below 0.31 (111.6°), exhaust to 0.45 (162°),
		// intake to 0.54 (194.4°) and compression to the end. Each p is the progress from 0 to 1
		// through its stage.
		float combustPercent = crankAngle / 360f;
		CycleStage thisStage;
		if (combustPercent < 0.31f)
		{
			// combustion
			float p = combustPercent / 0.31f;
			this.HandleCombustion(p);
			thisStage = CycleStage.Combustion;
		}
		else if (combustPercent < 0.45f)
		{
			float p = (combustPercent - 0.31f)/(0.45f - 0.31f);
			this.HandleExhaust(p);
			thisStage = CycleStage.Exhaust;
		}
		else if (combustPercent < 0.54f)
		{
			this.HandleIntake();
			thisStage = CycleStage.Intake;
		}
		else
		{
			float p = (combustPercent-0.54f)/(1f - 0.54f);
			this.HandleCompression(p);
			thisStage = CycleStage.Compression;
		}

		// if moving from no str to any .. reset
		if (previousStage == CycleStage.None) {
			previousStage = thisStage;
		}

		// Emitters change only on the frame the stage changes. Intake starts both intake streams
		// and stops exhaust; exhaust starts exhaust and stops the spark; compression stops intake;
		// combustion starts the spark.
		if (previousStage != thisStage) {
			if (thisStage == CycleStage.Intake) {
				exhaustEmitter.Stop();
				intake1.Play();
				intake2.Play();
			} else if (thisStage == CycleStage.Exhaust) {
				exhaustEmitter.Play();
				spark.Stop();
			} else if (thisStage == CycleStage.Compression) {
				intake1.Stop();
				intake2.Stop();
			} else if (thisStage == CycleStage.Combustion) {
				spark.Play();
			}
		}

		// a fix for particles escaping
		if (combustPercent > 0.85f) {
			// Above 0.85 (306°) the bottom intake is restarted whenever it has stopped; below that
			// it is stopped every frame.
			if (!bottomIntake.isPlaying)
				bottomIntake.Play();
		} else {
			bottomIntake.Stop();
		}

		previousStage = thisStage;
	}

	void HandleCompression(float percent) {
		// Lifetimes fall from 0.75 to 0.5 through compression, then from 0.5 to 0.25 in combustion
		// and from 0.25 to 0 in exhaust, so the gas dies out as exhaust ends.
		float life = 0.75f - 0.25f * percent;
		// The buffer holds up to 1000 particles per read; each handler repeats this pattern.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		int len = gasInCylinder.GetParticles (particles);
		for (int i=0; i<len; i++) {
			particles [i].lifetime = life;
			particles [i] = ConstrainParticle (particles [i]);
		}
		gasInCylinder.SetParticles(particles, len);
	}
	
	void HandleCombustion(float percent) {
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		int len = gasInCylinder.GetParticles(particles);
		float life = 0.5f - 0.25f * percent;

		for (int i=0; i<len; i++) {
			particles [i].lifetime = life;
			particles [i] = ConstrainParticle(particles [i]);
		}
		gasInCylinder.SetParticles(particles, len);
	}

	void HandleExhaust(float percent) {
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		int len = gasInCylinder.GetParticles(particles);
		float life = 0.25f - 0.25f * percent;

		for (int i=0; i<len; i++) {
			particles [i].lifetime = life;
			particles [i] = ConstrainParticle(particles [i]);
		}
		gasInCylinder.SetParticles(particles, len);
	}

	void HandleIntake() {
		// New particles emitted below start with a lifetime of 1.
		gasInCylinder.startLifetime = 1f;
		// intake. Let the currently one die, resetting lifetime to 1, and then
		// add new particles
		float addParticles = 0.1f * (maxParticleCnt - gasInCylinder.particleCount);
		if (addParticles > 0) {
			gasInCylinder.Emit(Mathf.RoundToInt(addParticles));
		}

		// get particles and reset lifetimes
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
		int len = gasInCylinder.GetParticles(particles);
		for (int i=0; i<len; i++) {
			float life = particles[i].lifetime;
			// Fresh particles above 0.5 are held between 0.75 and 1, matching the 0.75 that
			// compression starts from; older ones are left to expire.
			if (life > 0.5f) {
				particles[i].lifetime = Mathf.Clamp(life, 0.75f, 1f);
			}
			particles[i] = ConstrainParticle(particles[i]);
		}
		gasInCylinder.SetParticles(particles, len);
	}
	
	const int maxParticleCnt = 100;
	
	ParticleSystem.Particle ConstrainParticle(ParticleSystem.Particle particle) {

		// Treats the cylinder as radius 1 in x–z: a particle outside it is pulled back onto the
		// edge and its velocity is reversed, so it heads back inward.
		Vector3 newPos = particle.position;
		newPos.y = 0;
		if (newPos.magnitude > 1) {
			particle.velocity *= -1;
			newPos = Vector3.ClampMagnitude(newPos, 1);
		}
		// Height is clamped to ±cylScale.y, set earlier in the same ManageVolumes call before any
		// handler runs.
		newPos.y = Mathf.Clamp(particle.position.y, -cylScale.y,  cylScale.y);
		particle.position = newPos;

		return particle;
	}
	
	void SetLinkAngle(float driveshaftAngle) {
		
		//theta 2+90+63 = dshaft
		//ground = 4.2
		//cranklink = 1.1405
		//dist = (2*cranklink*ground*cos(theta3)+ground2+cranklink2)^0.5 -> max ~ 5.35
		//angle = psi+phi 
		//	where 1/cranklink = sinelaw ( dist/sintheta3)
		//	dist^2 = 17.36 = cranklink2+ground2-cranklink*ground*cos(theta3) => theta3 = `67.05986466229 // 53.1+13.95986466229
		//	theta = by sineLaw ... 60.87999382
		//	phi = 19.92
		
		float crankAngle = driveshaftAngle + 153f;
		if (crankAngle < 0f)
			crankAngle += 360f;
		else if (crankAngle > 360f)
			crankAngle -= 360f;
		
		// Beyond 180 the crank is mirrored and phi negated, so crank 270 gives phi -74.25 and a
		// connector angle of -94.17.
		bool flipSign = false;
		if (crankAngle > 180f)
		{
			crankAngle = 360f - crankAngle;
			flipSign = true;
		}
		// The law of sines, with crank 1.1405 and ground 4.2, gives the rod angle; the ratio keeps
		// the Asin argument below 0.28, so it is always defined. At crank 90, theta is about
		// 15.75, phi 74.25 and the connector angle 54.33.
		float theta = Mathf.Asin(1.1405f * Mathf.Sin (crankAngle * Mathf.Deg2Rad) / 4.2f) * Mathf.Rad2Deg;
		float phi = 180 - crankAngle - theta;
		if (flipSign)
			phi *= -1;
		float connectorAngle = phi - 19.92f;
		myMech.SetQ ("ConnectorLink", connectorAngle);
	}
	
	void SetPistonMovement(float driveshaftAngle) {
		
		float crankAngle = driveshaftAngle + 153f;
		if (crankAngle < 0f)
			crankAngle += 360f;
		else if (crankAngle > 360f)
			crankAngle -= 360f;
		
		// The piston position is 1.1405·cos(crank) + 1.016: 2.1565 at crank 0 and -0.1245 at crank
		// 180.
		float piston = 1.1405f * Mathf.Cos(crankAngle * Mathf.Deg2Rad) + 1.016f;
		myMech.SetQ ("PistonLink", piston);
	}

	// ==============================================================
	// Data transfer during presenter interface
	// ==============================================================
	private void SubmitVariablesForPresentationSlide() {
		// Saves rpm and the shaft angle, tab-separated, so the crank position can be restored
		// along with the speed.
		string submitStr = TwoStroke_m.rpm.ToString() + "\t" + myMech.GetQ("DriveShaftLink").ToString();
		Debug.Log ("set: " + submitStr);
		PresenterController.use.SubmitInteractiveVariables(submitStr);
	}

	private void ApplyVariablesFromPresentationSlide(Notification n) {
		string receivedStr = (string)n.data;
		Debug.Log ("got it back: " + receivedStr);
		// An empty string, a field count other than two, or unparsable numbers are ignored.
		if (string.IsNullOrEmpty(receivedStr))
			return;
		
		string[] vals = receivedStr.Split('\t');
		if (vals.Length != 2)
		{
			return;
		}
		
		float fValRPM, fValQ;
		if (!float.TryParse(vals[0], out fValRPM) || !float.TryParse(vals[1], out fValQ))
		{
			return;
		}

		StartCoroutine(AdjustVariablesSmoothly(fValQ, fValRPM));
	}

	IEnumerator AdjustVariablesSmoothly(float finalQ, float finalRPM) {
		// Zeroes the gauge first; TwoStroke_v copies the gauge into desiredRPM every frame, so
		// this keeps the target at 0 while the coroutine runs.
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeImmediate", new CSGauge.Data("TwoStroke-Input", 0f));
		
		float startQ = myMech.GetQ("DriveShaftLink");
		float duration = 0.5f;
		float passedTime = 0f;
		AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		TwoStroke_m.desiredRPM = 0f;
		// Waits until Update's easing brings rpm to exactly 0 before moving the shaft.
		while (TwoStroke_m.rpm != 0f)
		{
			yield return null;
		}

		// Eases the shaft to the saved angle over 0.5 s; the SetQ after the loop lands exactly on
		// the target whatever the last frame's step was.
		while (passedTime < duration)
		{
			float val = ac.Evaluate(passedTime/duration);
			float currQ = Mathf.Lerp(startQ, finalQ, val);
			myMech.SetQ ("DriveShaftLink", currQ);
			yield return null;
			
			passedTime += Time.deltaTime;
		}
		myMech.SetQ ("DriveShaftLink", finalQ);
		// The engine restarts through the gauge, whose value becomes desiredRPM again.
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("TwoStroke-Input", finalRPM));
	}
}
