/*
 * View for the helical gear demo: it creates an rpm gauge ranging 0 to 30 with manual input
 * allowed, hands a MechanicalInterfaceState the gauge and a show/hide callback, and copies the
 * gauge value into desiredRPM each frame.
 */
using UnityEngine;

public class HelicalGears_v : MonoBehaviour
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
        // The interface state object shows or hides the gauge through this callback.
        mis.SetState = SetInterfaceState;
    }

    void SetupGauge()
    {
        rpmGauge = ContentInterfaceManager.use.AddGauge();
        rpmGauge.gaugeName = "HelicalGears-Input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = string.Empty;
        rpmGauge.postpendWith = " [RPM]";
        rpmGauge.significanDigits = 0;
        rpmGauge.gaugeColor = Color.red;
        rpmGauge.transform.localPosition = new Vector3(64, 32, 0);
        rpmGauge.maxVal = 30;
        rpmGauge.minVal = 0;
    }

    void Update()
    {
        // Writes the target only; the controller eases the actual rpm toward it.
        HelicalGears_m.desiredRPM = (rpmGauge.value);
    }
}
