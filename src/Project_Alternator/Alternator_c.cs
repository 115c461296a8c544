/*
 * Builds the alternator's linkage from XML and spins it each frame from the shared Alternator_m
 * state. Start deserialises a list of mechanism records, instantiates one prefab per record under
 * this object, keeps the first DHMechanism found, and registers the two presentation-slide
 * notifications. Update turns the rotor and bearing from rpm, then eases rpm toward desiredRPM. A
 * slide value is routed through the gauge named "Alternator-Input" rather than written to the
 * model directly.
 */
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class Alternator_c : MonoBehaviour {
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    private DHMechanism myMech;

    private List<DHMechanism.DHMechanismData> ReadMechDataFromXML(){
        List<DHMechanism.DHMechanismData> toRet = new List<DHMechanism.DHMechanismData>();
        // The whole TextAsset text is read as one List of DHMechanismData, so the XML root must be
        // that list.
        using(StringReader reader = new StringReader(mechanismData.text)){
            XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
            toRet = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
        }
        return toRet;
    }

    void Start(){
        List<DHMechanism.DHMechanismData> mechStateArray = ReadMechDataFromXML();
        foreach(DHMechanism.DHMechanismData md in mechStateArray){
            DHMechanism t = Instantiate(mechPrefab) as DHMechanism;
            t.transform.parent = transform;
            t.SetupFromData(md);
        }
        // GetComponentInChildren returns the first match, so with several records only one
        // mechanism is driven here.
        myMech = GetComponentInChildren<DHMechanism>();

        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }
    void Update() {
        // rpm*6 is rpm*360/60, so at rpm 10 and deltaTime 0.02 the rotor advances 1.2 and the
        // bearing 0.6 this frame; at zero or below nothing moves.
        if(Alternator_m.rpm > 0){
            float rev = Alternator_m.rpm*6f*Time.deltaTime;
            myMech.MoveQ ("RotorLink", rev);
            myMech.MoveQ("BearingLink", 0.5f*rev);
        }

        // Mathf.Lerp clamps its factor to 1; at 60 fps about a sixth of the gap closes per frame,
        // and the rpm setter raises VariableChange on each step.
        if(Alternator_m.rpm != Alternator_m.desiredRPM)
            Alternator_m.rpm = Mathf.Lerp(Alternator_m.rpm, Alternator_m.desiredRPM, Time.deltaTime * 10f);
    }

    #region Notification Methods
    void SubmitVariablesForPresentationSlide(){
        //only thing here is the RPM
        string text = Alternator_m.rpm.ToString();

        //submit it to the presenter controller
        PresenterController.use.SubmitInteractiveVariables(text);
    }

    void ApplyVariablesFromPresentationSlide(Notification n){
        string s_vars = (string)n.data;
        if(string.IsNullOrEmpty(s_vars)) return;

        //only thing here is the RPM
        float i_level;
        // Values that fail to parse are dropped silently; a good one is posted to the gauge, whose
        // value Alternator_v copies into desiredRPM.
        if(float.TryParse(s_vars, out i_level) == false) return;

        //apply that to the alternator, currently just RPM
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("Alternator-Input", i_level));
    }
    #endregion
}
