/*
 * Builds three gauges when a content interface manager exists, and registers their show/hide
 * toggle with an added MechanicalInterfaceState. Each frame the input gauge value and clutch gauge
 * percent are pushed into Clutch_m, and the resulting output RPM is shown smoothly on the
 * read-only output gauge.
 */
using UnityEngine;

public class Clutch_v : MonoBehaviour
{
    CSGauge inputGauge;
    CSGauge outputGauge;
    CSGauge clutchGauge;
    
    void SetInterfaceState(bool state)
    {
        inputGauge.gameObject.SetActive(state);
        outputGauge.gameObject.SetActive(state);
        clutchGauge.gameObject.SetActive(state);
    }

    void Start()
    {
        if (ContentInterfaceManager.use != null)
        {
            SetupUI();
        }

        // The state component is added even when SetupUI was skipped, so mainGauge may be null.
        MechanicalInterfaceState mis = gameObject.AddComponent<MechanicalInterfaceState>();
        mis.mainGauge = inputGauge;
        mis.SetState = SetInterfaceState;
    }

    void SetupUI()
    {
        inputGauge = ContentInterfaceManager.use.AddGauge();
        outputGauge = ContentInterfaceManager.use.AddGauge();
        clutchGauge = ContentInterfaceManager.use.AddGauge();


        float xPos = 5f;
        float topY = 101f;
        float botY = 32f;

        // Input and output gauges share the column x = 69, with output above input.
        xPos += 64;

        inputGauge.gaugeName = "Clutch-Input";
        inputGauge.allowManualChange = true;
        inputGauge.prependWith = "Input RPM: ";
        inputGauge.postpendWith = string.Empty;
        inputGauge.significanDigits = 1;
        inputGauge.gaugeColor = Color.red;
        inputGauge.transform.localPosition = new Vector3(xPos, botY, 0);
        inputGauge.maxVal = 50;
        inputGauge.minVal = 0;


        outputGauge.gaugeName = "output";
        outputGauge.allowManualChange = false;
        outputGauge.prependWith = "Output RPM: ";
        outputGauge.postpendWith = string.Empty;
        outputGauge.significanDigits = 1;
        outputGauge.gaugeColor = Color.blue;
        outputGauge.transform.localPosition = new Vector3(xPos, topY, 0);
        outputGauge.maxVal = 50;
        outputGauge.minVal = 0;

        // The clutch gauge sits at x = 69 + 128 + 5 = 202, on the bottom row.
        xPos += 128;
        xPos += 5;


        clutchGauge.gaugeName = "Clutch-Clutch";
        clutchGauge.allowManualChange = true;
        clutchGauge.prependWith = "Clutch: ";
        clutchGauge.postpendWith = "%";
        clutchGauge.significanDigits = 0;
        clutchGauge.gaugeColor = Color.green;
        clutchGauge.transform.localPosition = new Vector3(xPos, botY, 0);
        clutchGauge.maxVal = 100;
        clutchGauge.minVal = 0;

    }


    void Update()
    {
        // The gauges stay null when no interface manager existed at Start, so Update does nothing.
        if (inputGauge == null)
            return;
        float dr = inputGauge.value;
        Clutch_m.desiredRPM = dr;
        Clutch_m.SetEngagedDirectly(clutchGauge.percent);
        // Output falls as engagement rises: engaged 0.25 and rpm 40 give (1 - 0.25) * 40 = 30.
        float outputRPM = (1 - Clutch_m.engaged) * Clutch_m.rpm;

        outputGauge.UpdateGaugeSmooth(outputRPM);
    }
}
