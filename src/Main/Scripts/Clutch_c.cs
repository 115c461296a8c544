/*
 * Drives the clutch mechanism model from the static Clutch_m state. Start deserializes the XML in
 * mechanismData into a list of DHMechanismData, instantiates one mechPrefab per entry under this
 * object, caches the first DHMechanism found in the hierarchy and registers the two
 * presentation-slide observers. Each Update turns the input and output links from rpm and engaged,
 * eases both values toward their desired targets, and poses the throwout link, spring plate and
 * pressure plate from engaged. Slide variables go out as engaged percent and rpm joined by a tab,
 * and come back in that order as gauge updates rather than direct model writes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class Clutch_c : MonoBehaviour
{
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    public Transform springPlate;

    public float movement;

    private DHMechanism myMech;

    private Vector3 springStartScale;
    private Vector3 springEndScale;

    List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
    {
        List<DHMechanism.DHMechanismData> mechData = new List<DHMechanism.DHMechanismData>();
        using (StringReader reader = new StringReader(mechanismData.text))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
            mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
        }
        return mechData;
    }

    void Start()
    {
        List<DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
        foreach (DHMechanism.DHMechanismData d in mechData)
        {
            DHMechanism m = Instantiate(mechPrefab);
            m.transform.parent = transform;
            m.SetupFromData(d);
        }

        // GetComponentInChildren also checks this object itself and returns the first match, so
        // with several data entries only one mechanism is driven.
        myMech = GetComponentInChildren<DHMechanism>();

        springStartScale = springPlate.localScale;
        springEndScale = springPlate.localScale;
        springEndScale.z = 0.125f;

        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void Update()
    {
        // At rpm 10 and 0.02 s per frame this is 1.2; the output link gets that times 1 - engaged,
        // so engaged 1 holds it still and 0 turns it with the input.
        float moveBy = Clutch_m.rpm * 6 * Time.deltaTime;
        myMech.MoveQ("InputLink", moveBy);
        myMech.MoveQ("OutputLink", moveBy * (1 - Clutch_m.engaged));

        // A factor of deltaTime × 10 closes about 20% of the gap per frame at 0.02 s; Mathf.Lerp
        // clamps t, so frames of 0.1 s or longer jump straight to the target.
        Clutch_m.rpm = Mathf.Lerp(Clutch_m.rpm, Clutch_m.desiredRPM, Time.deltaTime * 10);
        Clutch_m.engaged = Mathf.Lerp(Clutch_m.engaged, Clutch_m.desiredEngaged, Time.deltaTime * 10);
        myMech.SetQ("ThrowoutLink", 0.1f * Clutch_m.engaged);
        // The plate's z flattens toward 0.125 as engaged rises to 1, while x and y keep their
        // start values.
        springPlate.localScale = Vector3.Lerp(springStartScale, springEndScale, Clutch_m.engaged);
        myMech.SetQ("PressurePlateLink", -0.02f * Clutch_m.engaged);
    }

    void OnVariableUpdate()
    {
    }

    void SubmitVariablesForPresentationSlide()
    {
        string varString = (Clutch_m.engaged*100) + "\t" + Clutch_m.rpm;
        PresenterController.use.SubmitInteractiveVariables(varString);
    }

    void ApplyVariablesFromPresentationSlide(Notification n)
    {
        string varString = (string)n.data;
        if (string.IsNullOrEmpty(varString))
        {
            return;
        }
        string[] vars = varString.Split('\t');
        if (vars.Length != 2)
        {
            return;
        }
        float clutch, rpm;
        if (!float.TryParse(vars[0], out clutch) || !float.TryParse(vars[1], out rpm))
        {
            return;
        }
        // Values reach the model only through these named gauges, which Clutch_v reads back every
        // frame.
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("Clutch-Input",rpm));
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("Clutch-Clutch", clutch));
    }
}
