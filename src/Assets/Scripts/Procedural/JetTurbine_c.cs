/*
 * Controller for a jet turbine demo. In Start it builds mechanisms from an XML text asset and
 * registers for presentation-slide notifications. Each frame it spins the low- and high-speed
 * links in proportion to the shared thrust and reshapes the air particle stream. Slide values are
 * forwarded to the input gauge, whose value the view writes back into the model.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class JetTurbine_c : MonoBehaviour
{
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    public ParticleSystem airParticles;
    public float val;
    /// <summary>
    /// Radius of the air stream as a function of z / 25, the particle's normalized distance along
    /// the engine.
    /// </summary>
    public AnimationCurve maxRadius;
    DHMechanism myMech;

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
        myMech = GetComponentInChildren<DHMechanism>();
        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void Update()
    {
        if (JetTurbine_m.thrust > 0)
        {
            // Degrees to turn this frame: thrust 0.5 at 0.02 s gives 1, and the high-speed link
            // turns 2.1 times as far.
            float coeff = 100 * JetTurbine_m.thrust * Time.deltaTime;
            myMech.MoveQ("LowSpeedLink", coeff);
            myMech.MoveQ("HighSpeedLink", coeff * 2.1f);
        }
        // Runs every frame even at zero thrust, so emission drops to 0 and existing particles keep
        // being reshaped.
        ManageAirParticles();
    }

    void ManageAirParticles()
    {
        // GetParticles fills at most the array length, so no more than 1000 particles are handled
        // each frame.
        var particles = new ParticleSystem.Particle[1000];

        int count = airParticles.GetParticles(particles);

        airParticles.emissionRate = 300 * JetTurbine_m.thrust;
        Vector3 direction = new Vector3(0, 0, 25 * JetTurbine_m.thrust);

        for (int i = 0; i < count; i++)
        {
            var pos = particles[i].position;
            // Example: z = 12.5 gives position 0.5, so lifetime 0.5 and radius
            // maxRadius.Evaluate(0.5).
            float position = pos.z / 25;
            particles[i].lifetime = 1 - position;
            // Every particle moves straight along z at 25 times thrust, dropping any velocity it
            // had.
            particles[i].velocity = direction;
            Vector3 newPos = pos;
            newPos.z = 0;
            float mag = newPos.magnitude;
            mag = maxRadius.Evaluate(position);
            // Keeps the particle's angle around the z axis but replaces its distance from the axis
            // with the curve value; a particle exactly on the axis has a zero normalized vector
            // and stays on the axis.
            newPos = mag * newPos.normalized;
            newPos.z = pos.z;
            particles[i].position = newPos;
        }
        // Writes back only the count particles that were read.
        airParticles.SetParticles(particles, count);
    }

    void SubmitVariablesForPresentationSlide()
    {
        var data = (JetTurbine_m.thrust).ToString();
        PresenterController.use.SubmitInteractiveVariables(data);
    }

    void ApplyVariablesFromPresentationSlide(Notification n)
    {
        string data = (string)n.data;
        if (string.IsNullOrEmpty(data))
        {
            return;
        }

        float thrustVal;
        if (!float.TryParse(data, out thrustVal))
        {
            return;
        }
        // The parsed value is multiplied by 100 before reaching the gauge: "0.4" becomes 40.
        StartCoroutine(AdjustVariablesSmoothly(thrustVal * 100));
    }

    /// <summary>
    /// Waits about half a second of frames, then asks the gauge to move smoothly to the final
    /// value; it doesn't set thrust itself.
    /// </summary>
    IEnumerator AdjustVariablesSmoothly(float finalThrust)
    {
        var startThrust = JetTurbine_m.thrust;
        float duration = 0.5f;
        float passedTime = 0f;
        AnimationCurve ac = AnimationCurve.EaseInOut(0, 0, 1, 1);
        while (passedTime < duration)
        {
            yield return null;
            passedTime += Time.deltaTime;
        }
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth",
            new CSGauge.Data("JetTurbine-Input", finalThrust)
        );
    }
}
