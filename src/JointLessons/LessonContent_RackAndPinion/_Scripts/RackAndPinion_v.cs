/*
 * Creates the single displacement gauge for the rack and pinion lesson, lets a
 * MechanicalInterfaceState show or hide it, and each frame turns the gauge percent into
 * RackAndPinion_m.rotation.
 */
using UnityEngine;

public class RackAndPinion_v : MonoBehaviour
{
	CSGauge rpmGauge;
	
	void SetInterfaceState(bool state)
	{
		rpmGauge.gameObject.SetActive(state);
	}
	
	// Use this for initialization
	void Start ()
	{
		SetupGauge();
		
		MechanicalInterfaceState ms = gameObject.AddComponent<MechanicalInterfaceState>();
		ms.mainGauge = rpmGauge;
		ms.SetState = SetInterfaceState;
	}
	
	void SetupGauge()
	{
		rpmGauge = ContentInterfaceManager.use.AddGauge();
		rpmGauge.gaugeName = "RackAndPinion-Input";
		rpmGauge.allowManualChange = true;
		rpmGauge.prependWith = "Displace: ";
		rpmGauge.postpendWith = "%";
		rpmGauge.significanDigits = 0;
		rpmGauge.gaugeColor = Color.red ;
		rpmGauge.transform.localPosition = new Vector3(64f,32f,0);
		rpmGauge.maxVal = 100f;
		rpmGauge.minVal = 0f;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Mathf.Lerp clamps its factor to 0..1, so rotation stays within -140..140; a percent of
		// 0.75 gives 70. The setter fires the change event only when the value differs.
		RackAndPinion_m.rotation = Mathf.Lerp(-140f, 140f,rpmGauge.percent);
	}
}
