/*
 * Builds a red 0–100 "% Open" input gauge when a ContentInterfaceManager exists, and registers a
 * MechanicalInterfaceState that shows or hides it. Each frame, it copies the gauge's percent into
 * the shared AngleValve_m.screwLevel, which the controller reacts to.
 */
using UnityEngine;


public class AngleValve_v : MonoBehaviour {

    CSGauge gauge;

    void SetInterfaceState(bool state) {
        gauge.gameObject.SetActive(state);
    }

    void Start() {
        // Without a manager, gauge stays null, and Update then leaves screwLevel untouched.
        if (ContentInterfaceManager.use != null) {
            SetupGauge();
        }

        MechanicalInterfaceState mainState = gameObject.AddComponent<MechanicalInterfaceState>();
        mainState.mainGauge = gauge;
        mainState.SetState = new MechanicalInterfaceState.SetInterfaceState(this.SetInterfaceState);
    }

    #region Gauges

    void SetupGauge() {
        gauge = ContentInterfaceManager.use.AddGauge();

        gauge.gaugeName = "AngleValve-Input";
        gauge.allowManualChange = true;
        gauge.prependWith = string.Empty;
        gauge.postpendWith = "% Open";
        gauge.significanDigits = 0;
        gauge.gaugeColor = Color.red;
        gauge.transform.localPosition = new Vector3(64, 32, 0);
        gauge.maxVal = 100f;
        gauge.minVal = 0f;
    }

    #endregion

    void Update() {
        if (gauge != null) {
            AngleValve_m.screwLevel = gauge.percent;
        }
    }
}
