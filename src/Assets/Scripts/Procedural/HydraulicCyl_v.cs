/*
 * View for the hydraulic cylinder demo: it creates a displacement gauge ranging 0 to 100 percent,
 * hands a MechanicalInterfaceState the gauge and a show/hide callback, and each frame copies the
 * gauge's percent into the model.
 */
using UnityEngine;

public class HydraulicCyl_v : MonoBehaviour
{
    CSGauge rpmGauge;

    void SetInterfaceState(bool state)
    {
        rpmGauge.gameObject.SetActive(state);
    }

    void Start()
    {
        SetupGauge();

        MechanicalInterfaceState mis = gameObject.AddComponent<MechanicalInterfaceState>();
        mis.mainGauge = rpmGauge;
        mis.SetState = SetInterfaceState;
    }

    void SetupGauge()
    {
        rpmGauge = ContentInterfaceManager.use.AddGauge();
        rpmGauge.gaugeName = "HydraulicCyl-Input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = "Displace: ";
        rpmGauge.postpendWith = "%";
        rpmGauge.significanDigits = 0;
        rpmGauge.gaugeColor = Color.red;
        rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
        rpmGauge.maxVal = 100;
        rpmGauge.minVal = 0;
    }

    void Update()
    {
        // Written every frame, but the model raises VariableChange only when the value differs.
        HydraulicCyl_m.displacement = (rpmGauge.percent);
    }
}
