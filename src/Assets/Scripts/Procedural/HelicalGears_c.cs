/*
 * Controller for a helical gear demo. In Start it builds mechanisms from an XML text asset under
 * this object and registers for presentation-slide notifications. Each frame it advances the input
 * and output gear links by the shared rpm value and eases rpm toward the desired rpm set by the
 * view.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class HelicalGears_c : MonoBehaviour
{
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    DHMechanism myMech;

    /// <summary>
    /// Deserializes the whole text asset as a list of mechanism records; an empty list makes Start
    /// build nothing.
    /// </summary>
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

    void Start()
    {
        List<DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();
        foreach (DHMechanism.DHMechanismData data in mechData)
        {
            DHMechanism newMech = Instantiate<DHMechanism>(mechPrefab);
            newMech.transform.parent = this.transform;
            newMech.SetupFromData(data);
        }
        // Takes the first DHMechanism found on this object or its children; Update sends all gear
        // moves to it.
        myMech = GetComponentInChildren<DHMechanism>();
        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void Update()
    {
        if (HelicalGears_m.rpm > 0)
        {
            // One revolution per minute is 6 degrees per second, so this is the degrees to turn
            // this frame: 10 rpm at 0.02 s gives 1.2.
            float coefficient = HelicalGears_m.rpm * 6 * Time.deltaTime;
            myMech.MoveQ("InputLink", coefficient);
            // Bearing links turn at half the rate of their gear.
            myMech.MoveQ("InputBearingLink", 0.5f * coefficient);
            // Output turns the opposite way, scaled by 30/20: an input step of 1.2 gives -1.8.
            float other = -1 * coefficient * 30 / 20;
            myMech.MoveQ("OutputLink", other);
            myMech.MoveQ("OutputBearingLink", 0.5f * other);
        }
        // Lerp factor Time.deltaTime * 10 moves rpm a fraction of the way each frame, about a
        // sixth at 60 fps, so rpm approaches desiredRPM gradually.
        HelicalGears_m.rpm = Mathf.Lerp(HelicalGears_m.rpm, HelicalGears_m.desiredRPM, Time.deltaTime * 10);
    }

    void SubmitVariablesForPresentationSlide()
    {
        var data = (HelicalGears_m.rpm).ToString();
        PresenterController.use.SubmitInteractiveVariables(data);
    }

    void ApplyVariablesFromPresentationSlide(Notification n)
    {
        string data = (string)n.data;
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        float rpm;
        if (!float.TryParse(data, out rpm))
        {
            return;
        }

        // The parsed rpm goes unscaled to the gauge, and the view then copies the gauge value into
        // desiredRPM.
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth",
            new CSGauge.Data("HelicalGears-Input", rpm)
        );
    }
}
