/*
 * Creates the engine's rpm gauge and hands it to an added MechanicalInterfaceState for showing and
 * hiding. Each frame it copies the gauge value into FourStroke_m.desiredRPM, which FourStroke_c
 * eases rpm toward.
 */
using UnityEngine;

public class FourStroke_v : MonoBehaviour 
{
	CSGauge rpmGauge;

	void SetInterfaceState(bool state)
	{
		rpmGauge.gameObject.SetActive (state);
	}

	void Start ()
	{
		SetupGauge();
		
		MechanicalInterfaceState mis = gameObject.AddComponent<MechanicalInterfaceState>();
		mis.mainGauge = rpmGauge;
		mis.SetState = new MechanicalInterfaceState.SetInterfaceState(SetInterfaceState);
	}
	
	void SetupGauge()
	{
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		rpmGauge.gaugeName = "FourStroke-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition =  new Vector3(64f,32f,0); 
		
		// The 0 to 100 range bounds the rpm a user can set.
		rpmGauge.maxVal = 100;
		rpmGauge.minVal = 0;
	}
	
	void Update ()
	{
		FourStroke_m.desiredRPM = rpmGauge.value;
	}
}
