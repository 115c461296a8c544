/*
 * Pulses five heart objects by scaling each along x and y with one shared animation curve, leaving
 * z at its initial value. Start records every heart's initial local scale, and Update multiplies
 * those stored scales by the curve value, so Start must run before any scaling. Each heart reads
 * the curve at a phase 0.15 later than the one before it, so the pulse travels from heart1 to
 * heart5.
 */
using UnityEngine;

public class EarthwormHeartbeat : MonoBehaviour 
{
	public GameObject heart1;
	public GameObject heart2;
	public GameObject heart3;
	public GameObject heart4;
	public GameObject heart5;
	public AnimationCurve heartbeat;
	
	Vector3 initHeart1Scale;
	Vector3 initHeart2Scale;
	Vector3 initHeart3Scale;
	Vector3 initHeart4Scale;
	Vector3 initHeart5Scale;
	
	float currentTime = 0f;
	void Start () {
		initHeart1Scale = heart1.transform.localScale;
		initHeart2Scale = heart2.transform.localScale;
		initHeart3Scale = heart3.transform.localScale;
		initHeart4Scale = heart4.transform.localScale;
		initHeart5Scale = heart5.transform.localScale;
	}
	
	void Update () {
		// Phases wrap into 0..1. With currentTime 0.7, heart3 reads 1.0, which is not above 1 and
		// so stays, while heart4 reads 1.15 and wraps to 0.15.
		var t = currentTime;
		var val = heartbeat.Evaluate(t);
		heart1.transform.localScale = new Vector3(initHeart1Scale.x * val, initHeart1Scale.y * val, initHeart1Scale.z);
		
		t = currentTime + 0.15f;
		if (t > 1f) t -= 1f;
		val = heartbeat.Evaluate(t);
		heart2.transform.localScale = new Vector3(initHeart2Scale.x * val, initHeart2Scale.y * val, initHeart2Scale.z);
		
		t = currentTime + 0.3f;
		if (t > 1f) t -= 1f;
		val = heartbeat.Evaluate(t);
		heart3.transform.localScale = new Vector3(initHeart3Scale.x * val, initHeart3Scale.y * val, initHeart3Scale.z);
		
		t = currentTime + 0.45f;
		if (t > 1f) t -= 1f;
		val = heartbeat.Evaluate(t);
		heart4.transform.localScale = new Vector3(initHeart4Scale.x * val, initHeart4Scale.y * val, initHeart4Scale.z);
		
		t = currentTime + 0.6f;
		if (t > 1f) t -= 1f;
		val = heartbeat.Evaluate(t);
		heart5.transform.localScale = new Vector3(initHeart5Scale.x * val, initHeart5Scale.y * val, initHeart5Scale.z);
		
		// One cycle lasts a second. On passing 1 the clock restarts at 0 instead of carrying the
		// overflow.
		currentTime += Time.deltaTime;
		if(currentTime > 1f)
		{
			currentTime = 0f;		
		}
	}
}
