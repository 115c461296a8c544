/*
 * Builds DHMechanism children from the XML in mechanismData and, each frame, turns six named
 * joints in fixed ratios at the speed in BeveledGear_m.rpm, easing that speed toward
 * BeveledGear_m.desiredRPM. The target comes from the gauge that BeveledGear_v copies into the
 * model. Slide values arrive as a notification and are posted to that gauge by name, so they reach
 * the mechanism by the same path. The current speed is reported to the presenter as a string.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class BeveledGear_c : MonoBehaviour {
	
	
	public TextAsset mechanismData;
	
	public DHMechanism mechPrefab;
	
	
	private DHMechanism myMech;
	
	
	/// <summary>
	/// Reads the whole text asset as one list of mechanism records; malformed XML makes Deserialize
	/// throw, and nothing here catches it.
	/// </summary>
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
		
		// Only the first DHMechanism found under this object is driven, so Update needs at least
		// one record in the XML.
		myMech = GetComponentInChildren< DHMechanism >();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide" );
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide" );
	}
	
    private void Update() 
    {
		if( BeveledGear_m.rpm > 0f )
		{
			// The factor 6 turns revolutions per minute into degrees per second (360 / 60); at 5
			// RPM and 0.02 s per frame the step is 0.6.
			float moveVal = BeveledGear_m.rpm * 6f * Time.deltaTime;
				
			myMech.MoveQ( "InputLink", moveVal );
			// The other joints take fixed multiples of the step: with moveVal 0.6,
			// InputBearingLink turns 0.3, LowerLink and Output -0.3, and both remaining bearing
			// links -0.15.
			myMech.MoveQ( "InputBearingLink", 0.5f * moveVal );
			myMech.MoveQ( "LowerLink", -0.5f * moveVal );
			myMech.MoveQ( "LowerLinkBearings", -0.25f * moveVal );
			myMech.MoveQ( "Output", -0.5f * moveVal );
			myMech.MoveQ( "OutputBearingLink", -0.25f * moveVal );
		}
		
		// This runs after the moves, so each frame moves by last frame's speed; Lerp clamps its
		// factor, so a frame of 0.1 s or longer jumps straight to the target.
		BeveledGear_m.rpm = Mathf.Lerp( BeveledGear_m.rpm, BeveledGear_m.desiredRPM, Time.deltaTime * 10f );
	}
	
	void SubmitVariablesForPresentationSlide()
	{
		string slideString = BeveledGear_m.rpm.ToString();
		
		PresenterController.use.SubmitInteractiveVariables( slideString );
	}
	
	void ApplyVariablesFromPresentationSlide( Notification n )
	{
		string slideString = (string)n.data;
		
		if( string.IsNullOrEmpty( slideString ) )
		{
			return;
		}
		
		float slidRPM = 0;
		if( !float.TryParse( slideString, out slidRPM ) )
		{
			return;
		}
		
		// The name must match the gaugeName set in BeveledGear_v for a gauge to take the value.
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data( "BeveledGear-Input", slidRPM ) );
	}
}
