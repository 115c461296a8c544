/*
 * Animates a mechanism built from XML with a fractional-second timer scaled by Clock_m.speed. The
 * timer swings PendulumLink and steps SecondsLink six degrees per second, with escapeMovement
 * shaping the motion inside each second. Each change of the seconds joint passes down a chain of
 * fixed ratios to the wheel, minute and hour joints. Slide values are parsed and, after a
 * half-second wait, posted to the Clock-Input gauge, which Clock_v copies into Clock_m.speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class Clock_c : MonoBehaviour {
	
	
	public TextAsset mechanismData;
	
	public DHMechanism mechPrefab;
	
	public AnimationCurve escapeMovement;
	public float fAng;
	
	private DHMechanism myMech;
	
	private float chrono;
	private float cummulativeThreshold = 0.01f;
	
	private int secondsPast;
	
	private float deltaHourLink;
	private float deltaMinuteLink;
	
	private float deltaThirdLink;
	
	
	private List< DHMechanism.DHMechanismData > ReadMechDataFromXML() 
	{
		List< DHMechanism.DHMechanismData > mechanismDataList = new List< DHMechanism.DHMechanismData >();
		using( StringReader reader = new StringReader( mechanismData.text ) ) 
		{
			XmlSerializer xmlSerializer = new XmlSerializer( typeof( List< DHMechanism.DHMechanismData > ) );
			mechanismDataList = ( List< DHMechanism.DHMechanismData > ) xmlSerializer.Deserialize( reader );
		}
		
		return mechanismDataList;
	}
	
	
	void Start() 
	{
		List< DHMechanism.DHMechanismData > mechDataList = ReadMechDataFromXML();
		
		foreach( DHMechanism.DHMechanismData rbd in mechDataList )
		{
			DHMechanism mc = Instantiate< DHMechanism >( mechPrefab );
			mc.transform.parent = transform;

			mc.SetupFromData( rbd );
		}
		
		myMech = GetComponentInChildren< DHMechanism >();
		secondsPast = 0;
		chrono = 0f;
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide" );
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide" );
	}
	
    private void Update() 
    {
		chrono += Time.deltaTime * Clock_m.speed;
		// This keeps chrono at most 1 as the fraction of the current second. The loop handles
		// frames that span several seconds, and secondsPast wraps from 59 to 0.
		while( chrono > 1f )
		{
			chrono--;
			secondsPast++;
			if( secondsPast >= 60 )
			{
				secondsPast = 0;
			}
		}
		
		float fAmp = 2f;
		if( secondsPast % 2 != 0 )
		{
			fAmp *= -1f;
		}
		
		// The amplitude flips each second, so the pendulum reaches +2 at mid-second on even
		// seconds and -2 on odd ones, and is back at 0 at every boundary.
		float pendVal =( fAmp * Mathf.Sin( chrono * Mathf.PI ) );
		myMech.SetQ( "PendulumLink", pendVal );
		
		float secondStep = ( ( ( 6 * secondsPast ) ) + escapeMovement.Evaluate( chrono ) );
		float theDelta = secondStep - myMech.GetQ( "SecondsLink" );
		
		if( theDelta == 0 )
		{
			return;
		}
		
		// When secondsPast wraps from 59 to 0 the target drops by about 354, so the delta turns
		// negative and is set to 0; the gear train never steps backward.
		if( theDelta >= ( (float)360 ) )
		{
			theDelta -= 360;
		}
		else if( theDelta < 0f )
		{
			theDelta = 0;
		}
	
		myMech.SetQ( "SecondsLink", secondStep );
		
		// Each factor scales the already scaled delta. A 6-degree second step turns the second
		// wheel by -1.009 and adds 0.1009 toward the minutes. It also turns the third wheel by
		// -0.0168 and the hours by 0.0086.
		theDelta *= 0.1682243f;
		myMech.MoveQ( "SecondWheelLink", -1f * theDelta );
		
		theDelta *= 0.1f;
		deltaMinuteLink += theDelta;
		// Minute motion is held back until it totals 0.01, then applied and cleared.
		if( deltaMinuteLink >= cummulativeThreshold )
		{
			myMech.MoveQ( "MinutesLink", deltaMinuteLink );
			deltaMinuteLink = 0;
		}
		
		theDelta *= 0.16666667f;
		myMech.MoveQ( "ThirdWheelLink", -1f * theDelta );
		
		theDelta *= 0.5106383f;
		myMech.MoveQ( "HoursLink", theDelta );
	}
	
	void SubmitVariablesForPresentationSlide()
	{
		string slideString = Clock_m.speed.ToString();
		
		PresenterController.use.SubmitInteractiveVariables( slideString );
	}
	
	void ApplyVariablesFromPresentationSlide( Notification n )
	{
		string slideString = (string)n.data;
		
		if( string.IsNullOrEmpty( slideString ) )
		{
			return;
		}
		
		Debug.Log( slideString );
		
		float slidSpeed = 0;
		if( !float.TryParse( slideString, out slidSpeed ) )
		{
			return;
		}
		
		StartCoroutine( AdjustVariablesSmoothly( slidSpeed ) );
	}
	
	/// <summary>
	/// Waits until at least 0.5 s of frame time has passed, then posts the parsed speed to the
	/// gauge named Clock-Input.
	/// </summary>
	IEnumerator AdjustVariablesSmoothly( float finalSpeed )
	{
		float startRotation = Clock_m.speed;
		float duration = 0.5f; //amount of time it should take to get to destination
		float passedTime = 0;
		
		
		AnimationCurve ac = AnimationCurve.EaseInOut( 0f, 0f, 1f, 1f );
		
		while( passedTime < duration )
		{
			yield return null;
			passedTime += Time.deltaTime;
		}
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data( "Clock-Input", finalSpeed ) );
	}
}
