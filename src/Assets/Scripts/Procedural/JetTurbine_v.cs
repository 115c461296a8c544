/*
 * View for the jet turbine demo: it creates a thrust gauge ranging 0 to 100 percent, hands a
 * MechanicalInterfaceState the gauge and a show/hide callback, and each frame copies the gauge's
 * percent into the model.
 */
using UnityEngine;

public class JetTurbine_v : MonoBehaviour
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
        rpmGauge.gaugeName = "JetTurbine-Input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = "Thrust: ";
        rpmGauge.postpendWith = "%";
        rpmGauge.significanDigits = 0;
        rpmGauge.gaugeColor = Color.red;
        rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
        rpmGauge.maxVal = 100;
        rpmGauge.minVal = 0;
    }

    void Update()
    {
        // The controller reads this each frame to set rotation speed, particle emission and
        // particle velocity.
        JetTurbine_m.thrust = (rpmGauge.percent);
    }
}
