/*
 * Builds the UI for BrushlessMotor_c: a 0–100 RPM input gauge and two text boxes with color
 * legends for charge and current. All three go to a MechanicalInterfaceState through a callback
 * that shows or hides them together. Each frame the gauge value is copied into
 * BrushlessMotor_m.desiredRPM.
 */
using UnityEngine;

public class BrushlessMotor_v : MonoBehaviour {
	
	private CSGauge rpmGauge;
	private CSTextBox textBox1;
	private CSTextBox textBox2;
	
	private void SetInterfaceState( bool state )
	{
		rpmGauge.gameObject.SetActive( state );
		textBox1.gameObject.SetActive( state );
		textBox2.gameObject.SetActive( state );
	}
	
	void Start()
	{
		SetupUI();
		
		MechanicalInterfaceState mis = gameObject.AddComponent< MechanicalInterfaceState >();
		mis.mainGauge = rpmGauge;
		mis.SetState = SetInterfaceState;
	}
	
	void SetupUI()
	{

		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		rpmGauge.gaugeName = "BrushlessMotor-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3( 64f, 32f, 0f );
		rpmGauge.maxVal = 100f;
		rpmGauge.minVal = 0f;
		
		textBox1 = ContentInterfaceManager.use.AddTextBox();
		// Legend text only; the real bar and wire colors come from the color fields on
		// BrushlessMotor_c, so the two must be kept in step by hand.
		string shortString = "Charge: [0000FF]Positive[-] | [A9A9A9]Neutral[-] | [FF0000]Negative[-]";
		Vector2 textBoxSize = new Vector2( 300f, 30f );
		// Each box is centered 150 to the right of x = 132, at x = 282; the two stack at y 49 and
		// 15, 34 apart for a 30-high box.
		Vector3 localPos = new Vector3( 132f + ( 0.5f * textBoxSize.x ), 49f, 0f );
		textBox1.Setup( shortString, textBoxSize, localPos, Color.white );
		
		textBox2 = ContentInterfaceManager.use.AddTextBox();
		shortString = "Current: [7FFF00]Positive[-] | [FFD700]None[-] | [FF00FF]Negative[-]";
		localPos = new Vector3( 132f + ( 0.5f * textBoxSize.x ), 15f, 0f );
		textBox2.Setup( shortString, textBoxSize, localPos, Color.white );
	}
	
	void Update()
	{
		BrushlessMotor_m.desiredRPM = rpmGauge.value;
	}
}
