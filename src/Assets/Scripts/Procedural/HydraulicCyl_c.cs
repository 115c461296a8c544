/*
 * Builds a hydraulic cylinder display from XML mechanism data and keeps it in step with the shared
 * displacement value in HydraulicCyl_m. On start it creates one mechanism per XML entry, caches
 * the two fluid transforms and their starting scales, then subscribes to the model's change event
 * and to presentation-slide notifications. Each change moves the piston and fluid links and
 * stretches one fluid column while shrinking the other. Slide data goes out as the displacement
 * text and comes back as a number sent to the gauge notifications.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class HydraulicCyl_c : MonoBehaviour
{
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    DHMechanism myMech;
    private Transform lowerFluid;
    private Transform upperFluid;
    private Vector3 lowerFluidScale;
    private Vector3 upperFluidScale;
    /// <summary>
    /// Only the Y scale changes per unit of displacement; the lower fluid grows by this amount and
    /// the upper fluid shrinks by it.
    /// </summary>
    private Vector3 scaleDiff = new Vector3(0.0f, 1.5f, 0.0f);

    List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
    {
        List<DHMechanism.DHMechanismData> mechData = new List<DHMechanism.DHMechanismData>();
        using (TextReader reader = new StringReader(mechanismData.text))
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
            mechData = (List<DHMechanism.DHMechanismData>)deserializer.Deserialize(reader);
        }
        return mechData;
    }


    void OnDestroy()
    {
        // The event is static and outlives this object, so the handler is removed here to stop
        // calls into a destroyed component.
        HydraulicCyl_m.VariableChange -= OnVariableUpdate;
    }

    void Start()
    {
        List<DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
        foreach (DHMechanism.DHMechanismData data in mechData)
        {
            DHMechanism newMech = Instantiate<DHMechanism>(mechPrefab);
            newMech.transform.parent = this.transform;
            newMech.SetupFromData(data);
        }
        // Only the first DHMechanism found under this object is driven by later updates.
        myMech = GetComponentInChildren<DHMechanism>();
        lowerFluid = transform.FindChild("HydraulicFluid_Lower");
        upperFluid = transform.FindChild("HydraulicFluid_Upper");
        lowerFluidScale = lowerFluid.localScale;
        upperFluidScale = upperFluid.localScale;
        HydraulicCyl_m.VariableChange += OnVariableUpdate;
        // Called once so the visuals match the current displacement before any change event
        // arrives.
        OnVariableUpdate();
        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void OnVariableUpdate()
    {
        // The piston moves twice as far as the fluid links; for example, displacement 0.5 gives
        // piston 1.5, fluid links 0.75, and fluid Y scales of start +0.75 and start −0.75.
        myMech.SetQ("PistonLink", HydraulicCyl_m.displacement * 3);
        myMech.SetQ("LowerFluidLink", HydraulicCyl_m.displacement * 1.5f);
        myMech.SetQ("UpperFluidLink", HydraulicCyl_m.displacement * 1.5f);
        lowerFluid.localScale = lowerFluidScale + HydraulicCyl_m.displacement * scaleDiff;
        upperFluid.localScale = upperFluidScale - HydraulicCyl_m.displacement * scaleDiff;
    }

    void SubmitVariablesForPresentationSlide()
    {
        var data = (HydraulicCyl_m.displacement).ToString();
        PresenterController.use.SubmitInteractiveVariables(data);
    }

    void ApplyVariablesFromPresentationSlide(Notification n)
    {
        string data = (string)n.data;
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        float displacementPercent;
        if (!float.TryParse(data, out displacementPercent))
        {
            return;
        }
        // For example, the text "0.4" becomes a gauge target of 40.
        StartCoroutine(AdjustVariablesSmoothly(displacementPercent * 100));
    }

    IEnumerator AdjustVariablesSmoothly(float finalDisp)
    {
        // The gauge is reset to 0 at once, then after about half a second of frame time it is sent
        // the target to approach smoothly.
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeImmediate",
            new CSGauge.Data("HydraulicCyl-Input", 0)
        );
        var startDisp = HydraulicCyl_m.displacement;
        float duration = 0.5f;
        float passedTime = 0f;
        AnimationCurve ac = AnimationCurve.EaseInOut(0, 0, 1, 1);
        while (passedTime < duration)
        {
            yield return null;
            passedTime += Time.deltaTime;
        }
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth",
            new CSGauge.Data("HydraulicCyl-Input", finalDisp)
        );
    }
}
