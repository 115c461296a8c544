/*
 * Animates the DC motor mechanism from the static DCMotor_m rpm. Start deserializes mechanismData
 * into DHMechanismData entries, instantiates and sets up one mechPrefab per entry under this
 * object, caches the first DHMechanism in the hierarchy and registers the presentation-slide
 * observers. Update turns the rotation link and eases rpm toward desiredRPM; slide variables
 * travel as the bare rpm string and return as an update to the DCMotor-Input gauge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class DCMotor_c : MonoBehaviour
{
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;

    private DHMechanism myMech;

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
        myMech = GetComponentInChildren<DHMechanism>();

        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void Update()
    {
        // Only positive rpm turns the link, so zero or negative speeds leave it still; at rpm 20
        // and 0.02 s per frame it moves 2.4.
        if (DCMotor_m.rpm > 0)
        {
            float moveBy = DCMotor_m.rpm * 6 * Time.deltaTime;
            myMech.MoveQ("RotationLink", moveBy);
        }
        if (DCMotor_m.rpm != DCMotor_m.desiredRPM)
        {
            DCMotor_m.rpm = Mathf.Lerp(DCMotor_m.rpm, DCMotor_m.desiredRPM, Time.deltaTime * 10);
        }
    }

    void SubmitVariablesForPresentationSlide()
    {
        string varString = DCMotor_m.rpm.ToString();
        PresenterController.use.SubmitInteractiveVariables(varString);
    }

    void ApplyVariablesFromPresentationSlide(Notification n)
    {
        string varString = (string)n.data;
        if (string.IsNullOrEmpty(varString))
        {
            return;
        }
        float rpm;
        // Text that does not parse, under the current culture, is dropped without touching the
        // gauge.
        if (!float.TryParse(varString, out rpm))
        {
            return;
        }
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("DCMotor-Input",rpm));
    }
}
