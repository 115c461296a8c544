/*
 * Creates one editable RPM gauge when a content interface manager exists, and each frame copies
 * its value into SteamEngine_m.desiredRPM; Start then registers that gauge and its show or hide
 * callback with an added MechanicalInterfaceState.
 */
using UnityEngine;

public class SteamEngine_v : MonoBehaviour 
{
	CSGauge	rpmGauge;

	void SetInterfaceState(bool state)
	{
		rpmGauge.gameObject.SetActive(state);
	}

	void Start () 
	{
		if(ContentInterfaceManager.use != null)	SetupGauge();

		MechanicalInterfaceState interfaceState = gameObject.AddComponent<MechanicalInterfaceState>();
		interfaceState.mainGauge = rpmGauge;
		interfaceState.SetState = SetInterfaceState;
	}

	void SetupGauge()
	{
		rpmGauge = ContentInterfaceManager.use.AddGauge();

		rpmGauge.gaugeName = "SteamEngine-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
		rpmGauge.maxVal = 100;
		rpmGauge.minVal = 0;
	}

	void Update () 
	{
		// The gauge stays null without an interface manager, which leaves desiredRPM untouched.
		if(rpmGauge != null) SteamEngine_m.desiredRPM = rpmGauge.value;
	}
}
