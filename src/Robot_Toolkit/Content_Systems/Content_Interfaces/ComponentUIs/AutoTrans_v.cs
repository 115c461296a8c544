/*
 * Builds a transmission panel: an editable input RPM gauge, a read-only output gauge and eight
 * toggle buttons for neutral, six forward gears and reverse. A button only writes a marker value
 * to AutoTrans_m.desiredGear. Each frame Update copies the input gauge into AutoTrans_m.desiredRPM
 * and matches desiredGear against the same markers. The match picks a divisor and the one button
 * shown as toggled, and the output gauge eases to the input divided by that divisor. A
 * MechanicalInterfaceState gets the input gauge and a callback that shows or hides all ten
 * controls.
 */
using UnityEngine;

public class AutoTrans_v : MonoBehaviour {
	
	/// <summary>
	/// Per-frame gear flags: ResetAllFlags clears them, Update sets exactly one, and
	/// SetToggleStates copies them onto the buttons.
	/// </summary>
	private bool inNuetral;
	private bool inFirst;
	private bool inSecond;
	private bool inThird;
	private bool inFourth;
	private bool inFifth;
	private bool inSixth;
	private bool inReverse;
	
	private CSGauge inputGauge;
	private CSGauge outputGauge;
	
	private CSTextButton_Toggle nuetralButton;
	private CSTextButton_Toggle firstButton;
	private CSTextButton_Toggle secondButton;
	private CSTextButton_Toggle thirdButton;
	private CSTextButton_Toggle fourthButton;
	private CSTextButton_Toggle fifthButton;
	private CSTextButton_Toggle sixthButton;
	private CSTextButton_Toggle reverseButton;
	
	
	private void SetInterfaceState( bool state )
	{
		inputGauge.gameObject.SetActive( state );
		outputGauge.gameObject.SetActive( state );
		
		nuetralButton.gameObject.SetActive( state );
		firstButton.gameObject.SetActive( state );
		secondButton.gameObject.SetActive( state );
		thirdButton.gameObject.SetActive( state );
		fourthButton.gameObject.SetActive( state );
		fifthButton.gameObject.SetActive( state );
		sixthButton.gameObject.SetActive( state );
		reverseButton.gameObject.SetActive( state );
	}
	
	
	void Start()
	{
		SetupUI();
		
		MechanicalInterfaceState mis = gameObject.AddComponent< MechanicalInterfaceState >();
		mis.mainGauge = inputGauge;
		mis.SetState = SetInterfaceState;
	}

	void SetupUI()
	{
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge = ContentInterfaceManager.use.AddGauge();
		
		nuetralButton = ContentInterfaceManager.use.AddButton();
		firstButton = ContentInterfaceManager.use.AddButton();
		secondButton = ContentInterfaceManager.use.AddButton();
		thirdButton = ContentInterfaceManager.use.AddButton();
		fourthButton = ContentInterfaceManager.use.AddButton();
		fifthButton = ContentInterfaceManager.use.AddButton();
		sixthButton = ContentInterfaceManager.use.AddButton();
		reverseButton = ContentInterfaceManager.use.AddButton();
		
		// Both gauges sit at x = 69, input below at y 32 and output above at y 101. Buttons start
		// at 69 + 64 + 37.5 + 5 = 175.5 and step 80 per column. Neutral, First, Second and Third
		// are on top; Fourth, Fifth, Sixth and Reverse are below.
		float xStart = 5f;
		float yTop = 101f;
		float yBottom = 32f;
		
		xStart += 64f;
		
		inputGauge.gaugeName = "AutoTrans-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 0;
		inputGauge.gaugeColor = Color.red;
		inputGauge.transform.localPosition = new Vector3( xStart, yBottom, 0f );
		inputGauge.maxVal = 30f;
		inputGauge.minVal = 0f;
		
		outputGauge.gaugeName = "output";
		// Not hand-editable; Update drives it every frame.
		outputGauge.allowManualChange = false;
		outputGauge.prependWith = "Output RPM: ";
		outputGauge.postpendWith = string.Empty;
		outputGauge.significanDigits = 2;
		outputGauge.gaugeColor = Color.blue;
		outputGauge.transform.localPosition = new Vector3( xStart, yTop, 0f );
		outputGauge.maxVal = 50f;
		outputGauge.minVal = 0f;
		
		xStart += 64f;
		
		Vector2 buttonSize = new Vector2( 75f, 64f );
		xStart += ( 0.5f * buttonSize.x ) + 5f;
		
		nuetralButton.Setup( "Neutral", buttonSize, new Vector3( xStart, yTop, 0f ) );
		fourthButton.Setup( "Fourth", buttonSize, new Vector3( xStart, yBottom, 0f ) );
		xStart += buttonSize.x + 5f;
		
		firstButton.Setup( "First", buttonSize, new Vector3( xStart, yTop, 0f ) );
		fifthButton.Setup( "Fifth", buttonSize, new Vector3( xStart, yBottom, 0f ) );
		xStart += buttonSize.x + 5f;
		
		secondButton.Setup( "Second", buttonSize, new Vector3( xStart, yTop, 0f ) );
		sixthButton.Setup( "Sixth", buttonSize, new Vector3( xStart, yBottom, 0f ) );
		xStart += buttonSize.x + 5f;
		
		thirdButton.Setup( "Third", buttonSize, new Vector3( xStart, yTop, 0f ) );
		reverseButton.Setup( "Reverse", buttonSize, new Vector3( xStart, yBottom, 0f ) );
		
		nuetralButton.OnButtonClick += ClickOnNeutral;
		firstButton.OnButtonClick += ClickOnFirst;
		secondButton.OnButtonClick += ClickOnSecond;
		thirdButton.OnButtonClick += ClickOnThird;
		fourthButton.OnButtonClick += ClickOnFourth;
		fifthButton.OnButtonClick += ClickOnFifth;
		sixthButton.OnButtonClick += ClickOnSixth;
		reverseButton.OnButtonClick += ClickOnReverse;
		
		// Initial toggle only; Update sets the toggles from desiredGear on the next frame.
		nuetralButton.SetToggledState( true );
		
		// The input starts at 0, so the output reads 0 until the gauge is moved.
		inputGauge.UpdateGaugeImmediate( 0f );
	}
	
	
	/// <summary>
	/// These markers must equal the values tested in Update; any other value falls through to
	/// neutral there.
	/// </summary>
	void ClickOnReverse()
	{
		AutoTrans_m.desiredGear = -0.5f;
	}
	void ClickOnSixth()
	{
		AutoTrans_m.desiredGear = 0.91f;
	}
	void ClickOnFifth()
	{
		AutoTrans_m.desiredGear = 0.8f;
	}
	void ClickOnFourth()
	{
		AutoTrans_m.desiredGear = 0.63f;
	}
	void ClickOnThird()
	{
		AutoTrans_m.desiredGear = 0.53f;
	}
	void ClickOnSecond()
	{
		AutoTrans_m.desiredGear = 0.38f;
	}
	void ClickOnFirst()
	{
		AutoTrans_m.desiredGear = 0.25f;
	}
	void ClickOnNeutral()
	{
		AutoTrans_m.desiredGear = 0f;
	}
	
	void SetToggleStates()
	{
		nuetralButton.SetToggledState( inNuetral );
		firstButton.SetToggledState( inFirst );
		secondButton.SetToggledState( inSecond );
		thirdButton.SetToggledState( inThird );
		fourthButton.SetToggledState( inFourth );
		fifthButton.SetToggledState( inFifth );
		sixthButton.SetToggledState( inSixth );
		reverseButton.SetToggledState( inReverse );
	}
	
	void Update()
	{
		float gearVal = inputGauge.value;
		
		AutoTrans_m.desiredRPM = gearVal;
		
		ResetAllFlags();
		
		// Reset every frame so the minus sign shows only while reverse is selected.
		outputGauge.prependWith = "Output RPM: ";
		float outputVal = 0f;
		// Reverse and sixth share the divisor 1.575, so the minus in the prefix is what tells them
		// apart; the output gauge's range starts at 0.
		if( Mathf.Approximately( AutoTrans_m.desiredGear, -0.5f ) )
		{
			inReverse = true;
			
			outputGauge.prependWith = "Output RPM: -";
			outputVal = ( gearVal / 1.575f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.91f ) )
		{
			inSixth = true;
			
			outputVal = ( gearVal / 1.575f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.8f ) )
		{
			inFifth = true;
			
			outputVal = ( gearVal / 2.4f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.63f ) )
		{
			inFourth = true;
			
			outputVal = ( gearVal / 3.48f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.53f ) )
		{
			inThird = true;
			
			outputVal = ( gearVal / 4.65f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.38f ) )
		{
			inSecond = true;
			
			outputVal = ( gearVal / 5.76f ) ;
		}
		else if( Mathf.Approximately( AutoTrans_m.desiredGear, 0.25f ) )
		{
			inFirst = true;
			
			// For example, 21 input RPM in first gives 21 / 8.4 = 2.5 and in fifth 21 / 2.4 =
			// 8.75; the largest output, 30 / 1.575 ≈ 19.05, stays within the gauge's 0–50 range.
			outputVal = ( gearVal / 8.4f ) ;
		}
		else
		{
			inNuetral = true;
			
			outputVal = 0f;
		}
		
		// Every button is rewritten each frame, so the toggle shown always follows desiredGear
		// rather than the button's own click state.
		SetToggleStates();
		
		outputGauge.UpdateGaugeSmooth( outputVal );
	}
	
	
	void ResetAllFlags()
	{
		inFirst = false;
		inSecond = false;
		inThird = false;
		inFourth = false;
		inFifth = false;
		inSixth = false;
		inReverse = false;
		inNuetral = false;
	}
}
