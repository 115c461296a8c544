/*
 * Builds an RPM input gauge when the interface manager exists, registers it with a
 * MechanicalInterfaceState that can toggle it, and each frame copies its value into
 * BeveledGear_m.desiredRPM.
 */
using UnityEngine;

public class BeveledGear_v : MonoBehaviour {
	
	private CSGauge rpmGauge;
	
	private void SetInterfaceState( bool state )
	{
		rpmGauge.gameObject.SetActive( state );
	}
	
	void Start()
	{
		if( ContentInterfaceManager.use != null )
		{
			SetupGauge();
		}
		
		MechanicalInterfaceState mis = gameObject.AddComponent< MechanicalInterfaceState >();
		// Stays null when no interface manager was present.
		mis.mainGauge = rpmGauge;
		mis.SetState = SetInterfaceState;
	}
	
	void SetupGauge()
	{
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		
		rpmGauge.gaugeName = "BeveledGear-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = string.Empty;
		rpmGauge.postpendWith = " [RPM]";
		rpmGauge.significanDigits = 1;
		rpmGauge.gaugeColor = Color.red;
		rpmGauge.transform.localPosition = new Vector3( 64f, 32f, 0f );
		// Manual input is bounded to 0–10 RPM.
		rpmGauge.maxVal = 10f;
		rpmGauge.minVal = 0f;
	}
	
	void Update()
	{
		// Without a gauge, desiredRPM keeps its last value.
		if( rpmGauge != null )
			BeveledGear_m.desiredRPM = rpmGauge.value;
	}
}
