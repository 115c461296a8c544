using UnityEngine;

public class WaterPump_v : MonoBehaviour 
{
	public float rpm;

	private CSGauge rpmGauge;
	
	/// <summary>
    /// Set whether the gauge(s) in the interface are active or not.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
	void SetInterfaceState(bool state)
	{
		if (rpmGauge != null)
			rpmGauge.gameObject.SetActive(state);
	}

	void Start()
	{
		if(ContentInterfaceManager.use != null)
		{
			SetupGauge();
		}
		
		var mis = gameObject.AddComponent<MechanicalInterfaceState>();
		mis.mainGauge = rpmGauge;
		mis.SetState = SetInterfaceState;
	}
    
	/// <summary>
    /// Adds and setup our guage to the content interface manager.
    /// </summary>
	private void SetupGauge()
	{
		rpmGauge = ContentInterfaceManager.use.AddGauge();
        rpmGauge.gaugeName = "input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = "";
        rpmGauge.postpendWith = " [RPM]";
        rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red;
		
		rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
		
		rpmGauge.maxVal = 10f;
		rpmGauge.minVal = 0f;
	}
	
	void Update()
	{
		if (rpmGauge != null)
			rpm = rpmGauge.value;
		
		WaterPump_m.desiredRPM = rpm;
	}
}
