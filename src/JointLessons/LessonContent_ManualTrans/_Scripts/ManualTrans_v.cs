/*
 * Builds the on-screen controls for the manual transmission lesson: an input gauge, an output
 * gauge and seven gear buttons. Each button writes a fixed desiredGear value into ManualTrans_m.
 * Each frame, Update copies the input gauge into desiredRPM, matches desiredGear against those
 * fixed values to choose which button is lit, and divides rpm by that gear's ratio for the output
 * gauge. SetInterfaceState is handed to a MechanicalInterfaceState so it can show or hide all nine
 * widgets.
 */
using UnityEngine;

public class ManualTrans_v : MonoBehaviour
{
	/// <summary>
	/// Recomputed from scratch every frame by ResetAllFlags and Update, so at most one is true when
	/// SetToggleStates runs.
	/// </summary>
	bool inNuetral;
    bool inFirst;
    bool inSecond;
    bool inThird;
    bool inFourth;
    bool inFifth;
    bool inReverse;
	
	CSGauge inputGauge;
	CSGauge outputGauge;
	
	CSTextButton_Toggle nuetralButton;
	CSTextButton_Toggle firstButton;
	CSTextButton_Toggle secondButton;
	CSTextButton_Toggle thirdButton;
	CSTextButton_Toggle fourthButton;
	CSTextButton_Toggle fifthButton;
	CSTextButton_Toggle reverseButton;
	
	
	void SetInterfaceState(bool state)
	{
		inputGauge.gameObject.SetActive(state);
		outputGauge.gameObject.SetActive(state);
		nuetralButton.gameObject.SetActive(state);
		firstButton.gameObject.SetActive(state);
		secondButton.gameObject.SetActive(state);
		thirdButton.gameObject.SetActive(state);
		fourthButton.gameObject.SetActive(state);
		fifthButton.gameObject.SetActive(state);
		reverseButton.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start ()
	{
		SetupUI();
		
		// Must follow SetupUI, because it captures inputGauge and SetInterfaceState touches every
		// widget.
		MechanicalInterfaceState ms = gameObject.AddComponent<MechanicalInterfaceState>();
		ms.mainGauge = inputGauge;
		ms.SetState = SetInterfaceState;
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
		reverseButton = ContentInterfaceManager.use.AddButton();
		
		// yPos1 (101) is the top row and yPos2 (32) the bottom; both gauges sit at x 69, and the
		// first button column is at 69+64+37.5+5 = 175.5, with each later column 80 further right.
		float xPos = 5f;
		float yPos1 = 37f+64f;
		float yPos2 = 32f;
		
		xPos += 64f;
		
		// This name matches the gauge named in ManualTrans_c's UpdateGaugeSmooth notification,
		// which is how slide values reach this gauge.
		inputGauge.gaugeName = "ManualTrans-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 0;
		inputGauge.gaugeColor = Color.red ;
		inputGauge.transform.localPosition = new Vector3(xPos,yPos2,0);
		// Input rpm ranges 0 to 30.
		inputGauge.maxVal = 30f;
		inputGauge.minVal = 0f;
		
		outputGauge.gaugeName = "output";
		outputGauge.allowManualChange = false;
		outputGauge.prependWith = "Output RPM: ";
		outputGauge.postpendWith = string.Empty;
		outputGauge.significanDigits = 2;
		outputGauge.gaugeColor = Color.blue ;
		outputGauge.transform.localPosition = new Vector3(xPos,yPos1,0);
		outputGauge.maxVal = 50f;
		outputGauge.minVal = 0f;
		
		xPos += 64f;
		Vector2 buttonSize = new Vector2(75f,64f);
		
		xPos += 0.5f*buttonSize.x + 5f;
		
		nuetralButton.Setup("Neutral", buttonSize, new Vector3(xPos,yPos1,0));
		thirdButton.Setup("Third", buttonSize, new Vector3(xPos,yPos2,0));
		
		xPos += buttonSize.x + 5f;
		
		firstButton.Setup("First", buttonSize, new Vector3(xPos,yPos1,0));
		fourthButton.Setup("Fourth", buttonSize, new Vector3(xPos,yPos2,0));
		
		xPos += buttonSize.x + 5f;
		
		secondButton.Setup("Second", buttonSize, new Vector3(xPos,yPos1,0));
		fifthButton.Setup("Fifth", buttonSize, new Vector3(xPos,yPos2,0));
		
		xPos += buttonSize.x + 5f;
		
		reverseButton.Setup("Reverse", buttonSize, new Vector3(xPos,yPos2,0));
		
		nuetralButton.OnButtonClick += ClickOnNeutral;
		firstButton.OnButtonClick += ClickOnFirst;
		secondButton.OnButtonClick += ClickOnSecond;
		thirdButton.OnButtonClick += ClickOnThird;
		fourthButton.OnButtonClick += ClickOnFourth;
		fifthButton.OnButtonClick += ClickOnFifth;
		reverseButton.OnButtonClick += ClickOnReverse;
		
		nuetralButton.SetToggledState(true);
		inputGauge.UpdateGaugeImmediate(0f);
	}
	
	
	/// <summary>
	/// The button values fall inside the bands ManualTrans_c uses to classify gears: 1 for reverse
	/// (&gt;0.895), 0.81 for fifth, 0.570 for fourth, 0.45 for third, 0.21 for second and 0 for
	/// first.
	/// </summary>
	void ClickOnReverse()
	{
		ManualTrans_m.desiredGear = 1f;
	}
	
	void ClickOnFifth()
	{
		ManualTrans_m.desiredGear = 0.81f;
	}
	
	void ClickOnFourth()
	{
		ManualTrans_m.desiredGear = 0.570f;
	}
	
	void ClickOnThird()
	{
		ManualTrans_m.desiredGear = 0.45f;
	}
	
	void ClickOnSecond()
	{
		ManualTrans_m.desiredGear = .21f;
	}
	
	void ClickOnFirst()
	{
		ManualTrans_m.desiredGear = 0f;
	}
	
	void ClickOnNeutral()
	{
		// 0.35 lies in the gap between second (<0.300) and third (>0.36), so no gear is engaged.
		ManualTrans_m.desiredGear = 0.35f;
	}
	
	void SetToggleStates()
	{
		nuetralButton.SetToggledState(inNuetral);
		firstButton.SetToggledState(inFirst);
		secondButton.SetToggledState(inSecond);
		thirdButton.SetToggledState(inThird);
		fourthButton.SetToggledState(inFourth);
		fifthButton.SetToggledState(inFifth);
		reverseButton.SetToggledState(inReverse);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The gauge value becomes the target rpm every frame, so other writers to desiredRPM must
		// also move the gauge.
		float rpm = inputGauge.value;
		
		ManualTrans_m.desiredRPM = rpm;
		
		ResetAllFlags();
		
		outputGauge.prependWith = "Output RPM: ";
		
		float RPMout = 0f;
		// Only a desiredGear within float tolerance of a button value is recognised; any other
		// value, such as 0.6 from a slide, lights Neutral and shows 0 output. In first, an input
		// of 24 gives 24/8.4 = 2.86.
		if(Mathf.Approximately(ManualTrans_m.desiredGear,1f))
		{
			inReverse = true;
			// The gauge minimum is 0, so reverse is shown with a minus in the label and a positive
			// value.
			outputGauge.prependWith = "Output RPM: -";
			RPMout = rpm/1.575f;
		}
		else if(Mathf.Approximately(ManualTrans_m.desiredGear,0.81f))
		{
			inFifth = true;
			RPMout = rpm/2.4f;
		}
		else if(Mathf.Approximately(ManualTrans_m.desiredGear,0.570f))
		{
			inFourth = true;
			RPMout = rpm/3.48f;
		}
		else if(Mathf.Approximately(ManualTrans_m.desiredGear,0.45f))
		{
			inThird = true;
			RPMout = rpm/4.65f;
		}
		else if(Mathf.Approximately(ManualTrans_m.desiredGear,.21f))
		{
			inSecond = true;
			RPMout = rpm/5.76f;
		}
		else if(Mathf.Approximately(ManualTrans_m.desiredGear,0f))
		{
			inFirst = true;
			RPMout = rpm/8.4f;
		}
		else
		{
			inNuetral = true;
			RPMout = 0f;
		}
		
		SetToggleStates();
		
		outputGauge.UpdateGaugeSmooth(RPMout);
	}
	
	void ResetAllFlags()
    {
        inFirst = false;
        inSecond = false;
        inThird = false;
        inFourth = false;
        inFifth = false;
        inReverse = false;
        inNuetral = false;
    }
}
