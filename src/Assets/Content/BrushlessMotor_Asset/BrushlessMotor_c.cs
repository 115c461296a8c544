/*
 * Builds a DHMechanism from XML, spins its RotorLink at BrushlessMotor_m.rpm, and colors bar
 * transforms and three wire objects to show which phases carry current at the rotor's angle. Each
 * frame Update advances the rotor and maps its angle to one of six steps. Each step fixes a sign
 * of +1, 0 or -1 per phase, which SetCurrent turns into colors. Speed eases toward
 * BrushlessMotor_m.desiredRPM, which BrushlessMotor_v copies from its gauge. Slide values reach
 * that gauge through an UpdateGaugeSmooth notification.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class BrushlessMotor_c : MonoBehaviour {
	
	
	public TextAsset mechanismData;
	
	public DHMechanism mechPrefab;
	
	/// <summary>
	/// For each phase, SetCurrent gives the CW and CCW lists opposite charge colors, or
	/// neutralColor to both.
	/// </summary>
	public List< Transform > phaseA_CW_bars = new List< Transform >();
	public List< Transform > phaseA_CCW_bars = new List< Transform >();
	
	public List< Transform > phaseB_CW_bars = new List< Transform >();
	public List< Transform > phaseB_CCW_bars = new List< Transform >();
	
	public List< Transform > phaseC_CW_bars = new List< Transform >();
	public List< Transform > phaseC_CCW_bars = new List< Transform >();
	
	public Color positiveColor;
	public Color negativeColor;
	public Color neutralColor;
	
	public Color current_offColor;
	public Color current_positiveColor;
	public Color current_negativeColor;
	
	/// <summary>
	/// Materials of the children named Phase A, B and C, looked up once in Start; their color shows
	/// each phase's current sign.
	/// </summary>
	private Material phaseAWire;
	private Material phaseBWire;
	private Material phaseCWire;
	
	/// <summary>
	/// Sign of each phase's current (-1, 0 or 1), set from the step table in Update.
	/// </summary>
	private int phase1Current;
	private int phase2Current;
	private int phase3Current;
	
	private DHMechanism myMech;
	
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
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide" );
		NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide" );
		
		// FindChild searches direct children only, so the wire objects must sit directly under
		// this transform.
		Transform t = transform.FindChild( "Phase A" );
		phaseAWire = t.GetComponent< Renderer >().material;
		
		t = transform.FindChild( "Phase B" );
		phaseBWire = t.GetComponent< Renderer >().material;
		
		t = transform.FindChild( "Phase C" );
		phaseCWire = t.GetComponent< Renderer >().material;
		
		t = transform.FindChild( "Phase C" );
		phaseCWire = t.GetComponent< Renderer >().material;
	}
	
    private void Update() 
    {
		// Only positive speeds move the rotor, but the coloring below still runs, so a stopped
		// rotor keeps the pattern for its angle.
		if( BrushlessMotor_m.rpm > 0f )
		{
			float moveVal = BrushlessMotor_m.rpm * 6f * Time.deltaTime;
				
			myMech.MoveQ( "RotorLink", moveVal );
		}
		
		float rotorPositionNow = myMech.GetQ( "RotorLink" );
		// The angle splits into 72-degree sectors (ticProgress) and 12-degree steps inside each
		// sector (tacProgress, 0–5). For example, 100 degrees is sector 1, 28 degrees in, which
		// gives step 2. Flooring keeps the step in 0–5 for negative angles too: -10 gives sector
		// -1 and step 5.
		int ticProgress = Mathf.FloorToInt( ( 5f * rotorPositionNow ) / 360f );
		int tacProgress = Mathf.FloorToInt( ( 6f * ( rotorPositionNow - ( 72 * ticProgress ) ) ) / 72f );
		
		// Each step drives two phases and leaves one off; a step outside 0–5 would keep the
		// previous pattern.
		if( tacProgress == 0 )
		{
			phase1Current = 1;
			phase2Current = 0;
			phase3Current = 1;
		}
		else if( tacProgress == 1 )
		{
			phase1Current = 0;
			phase2Current = -1;
			phase3Current = 1;
		}
		else if( tacProgress == 2 )
		{
			phase1Current = -1;
			phase2Current = -1;
			phase3Current = 0;
		}
		else if( tacProgress == 3 )
		{
			phase1Current = -1;
			phase2Current = 0;
			phase3Current = -1;
		}
		else if( tacProgress == 4 )
		{
			phase1Current = 0;
			phase2Current = 1;
			phase3Current = -1;
		}
		else if( tacProgress == 5 )
		{
			phase1Current = 1;
			phase2Current = 1;
			phase3Current = 0;
		}
		
		SetCurrent();
		
		// 10 × deltaTime is the fraction of the gap closed this frame, clamped at 1 by Lerp; the
		// move above used last frame's speed.
		BrushlessMotor_m.rpm = Mathf.Lerp( BrushlessMotor_m.rpm, BrushlessMotor_m.desiredRPM, Time.deltaTime * 10f );
	}
	
	/// <summary>
	/// Each phase maps its sign the same way. Negative gives CW bars positiveColor, CCW bars
	/// negativeColor and the wire current_negativeColor. Positive swaps the bar colors and uses
	/// current_positiveColor. Zero gives both bar lists neutralColor and the wire current_offColor.
	/// Bars take their color through the material's _ReflectColor property, wires through
	/// material.color.
	/// </summary>
	void SetCurrent()
	{
		Color cwColor;
		Color ccwColor;
		Color phaseColor;
		
		if( phase1Current < 0 )
		{
			cwColor = positiveColor;
			ccwColor = negativeColor;
			phaseColor = current_negativeColor;
		}
		else if( phase1Current > 0 )
		{
			cwColor = negativeColor;
			ccwColor = positiveColor;
			phaseColor = current_positiveColor;
		}
		else
		{
			cwColor = neutralColor;
			ccwColor = neutralColor;
			phaseColor = current_offColor;
		}
		
		foreach( Transform t in phaseA_CW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", cwColor );
		}
		foreach( Transform t in phaseA_CCW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", ccwColor );
		}
		phaseAWire.color = phaseColor;
		
		
		if( phase2Current < 0 )
		{
			cwColor = positiveColor;
			ccwColor = negativeColor;
			phaseColor = current_negativeColor;
		}
		else if( phase2Current > 0 )
		{
			cwColor = negativeColor;
			ccwColor = positiveColor;
			phaseColor = current_positiveColor;
		}
		else
		{
			cwColor = neutralColor;
			ccwColor = neutralColor;
			phaseColor = current_offColor;
		}
		
		foreach( Transform t in phaseB_CW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", cwColor );
		}
		foreach( Transform t in phaseB_CCW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", ccwColor );
		}
		phaseBWire.color = phaseColor;
		
		if( phase3Current < 0 )
		{
			cwColor = positiveColor;
			ccwColor = negativeColor;
			phaseColor = current_negativeColor;
		}
		else if( phase3Current > 0 )
		{
			cwColor = negativeColor;
			ccwColor = positiveColor;
			phaseColor = current_positiveColor;
		}
		else
		{
			cwColor = neutralColor;
			ccwColor = neutralColor;
			phaseColor = current_offColor;
		}
		
		foreach( Transform t in phaseC_CW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", cwColor );
		}
		foreach( Transform t in phaseC_CCW_bars )
		{
			t.GetComponent< Renderer >().material.SetColor( "_ReflectColor", ccwColor );
		}
		phaseCWire.color = phaseColor;
	}
	
	void SubmitVariablesForPresentationSlide()
	{
		string slideString = BrushlessMotor_m.rpm.ToString();
		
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
		
		// The name must match the gaugeName set in BrushlessMotor_v.
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateGaugeSmooth", new CSGauge.Data( "BrushlessMotor-Input", slidRPM ) );
	}
}
