/*
 * Creates the planetary gearbox lesson's input and output gauges and hands SetInterfaceState to a
 * MechanicalInterfaceState to show or hide them. Each frame, Update copies the user-set input
 * gauge value into PlanetaryGearbox_m.desiredRPM and shows the input divided by a fixed 6.4 ratio
 * on the output gauge.
 */
using UnityEngine;

public class PlanetaryGearbox_v : MonoBehaviour
{
	CSGauge inputGauge;
	CSGauge outputGauge;
	
	void SetInterfaceState(bool state)
	{
		inputGauge.gameObject.SetActive(state);
		outputGauge.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start ()
	{
		SetupGauges();
		
		// Runs after SetupGauges so mainGauge and SetInterfaceState refer to created gauges.
		MechanicalInterfaceState ms = gameObject.AddComponent<MechanicalInterfaceState>();
		ms.mainGauge = inputGauge;
		ms.SetState = SetInterfaceState;
	}
	
	void SetupGauges()
	{
		inputGauge = ContentInterfaceManager.use.AddGauge();
		outputGauge = ContentInterfaceManager.use.AddGauge();
		
		float xPos = 64f;

		inputGauge.gaugeName = "PlanetaryGearbox-Input";
		inputGauge.allowManualChange = true;
		inputGauge.prependWith = "Input RPM: ";
		inputGauge.postpendWith = string.Empty;
		inputGauge.significanDigits = 0;
		inputGauge.gaugeColor = Color.red ;
		inputGauge.transform.localPosition = new Vector3(xPos,32f,0);
		inputGauge.maxVal = 100f;
		inputGauge.minVal = 0f;
		
		xPos += 5f;
		xPos += 128f;
		
		outputGauge.gaugeName = "output";
		outputGauge.allowManualChange = false;
		outputGauge.prependWith = "Output RPM: ";
		outputGauge.postpendWith = string.Empty;
		outputGauge.significanDigits = 2;
		outputGauge.gaugeColor = Color.blue ;
		outputGauge.transform.localPosition = new Vector3(xPos,32f,0);
		outputGauge.maxVal = 100f;
		outputGauge.minVal = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float rpm = inputGauge.value;
		
		PlanetaryGearbox_m.desiredRPM = rpm;
		
		// Fixed reduction of 6.4: an input of 100, the gauge maximum, shows 15.63.
		outputGauge.UpdateGaugeSmooth(rpm/6.4f);
		
	}
}
