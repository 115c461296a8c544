/*
 * Creates and configures the RPM gauge, 0 to 100, and registers a MechanicalInterfaceState that
 * can hide or show it through SetInterfaceState. Every frame the gauge value becomes
 * Alternator_m.desiredRPM, which Alternator_c eases rpm toward.
 */
using UnityEngine;

public class Alternator_v : MonoBehaviour {
    CSGauge rpmGauge;

    void SetInterfaceState(bool state){
        rpmGauge.gameObject.SetActive(state);
    }

    void Start () {
        SetupGauge();

        MechanicalInterfaceState mainState = gameObject.AddComponent<MechanicalInterfaceState>();
        mainState.mainGauge = rpmGauge;
        mainState.SetState = new MechanicalInterfaceState.SetInterfaceState(this.SetInterfaceState);
    }

    #region Gauges

    void SetupGauge(){
        rpmGauge = ContentInterfaceManager.use.AddGauge();

        rpmGauge.gaugeName = "Alternator-Input";
        rpmGauge.allowManualChange = true;
        rpmGauge.prependWith = string.Empty;
        rpmGauge.postpendWith = " [RPM]";
        rpmGauge.significanDigits = 0;
        rpmGauge.gaugeColor = Color.red;
        rpmGauge.transform.localPosition = new Vector3(64,32,0);
        rpmGauge.maxVal = 100f;
        rpmGauge.minVal = 0f;
    }

    #endregion
    void Update () {
        Alternator_m.desiredRPM = rpmGauge.value;
    }
}
