/*
 * Creates the motor's rpm gauge at start, registers it with a MechanicalInterfaceState for showing
 * and hiding, and copies its value into DCMotor_m.desiredRPM every frame.
 */
using UnityEngine;

public class DCMotor_v : MonoBehaviour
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
        // This name must match the gauge key DCMotor_c posts slide values to.
        rpmGauge.gaugeName = "DCMotor-Input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = string.Empty;
        rpmGauge.postpendWith = " [RPM]";
        rpmGauge.significanDigits = 1;
        rpmGauge.gaugeColor = Color.red;
        rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
        rpmGauge.maxVal = 50;
        rpmGauge.minVal = 0;
    }

    void Update()
    {
        DCMotor_m.desiredRPM = rpmGauge.value;
    }
}
