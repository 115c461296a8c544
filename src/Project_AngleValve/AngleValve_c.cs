/*
 * Drives the angle-valve model from the shared AngleValve_m.screwLevel. Start deserializes
 * mechanism records from the XML text asset, instantiates one mechanism per record under this
 * object, then finds the child named DHMechanism and subscribes to AngleValve_m.VariableChange.
 * Each change maps screwLevel onto the mechanism's translation and rotation links and onto the
 * water emission rate. Presentation-slide notifications export screwLevel as a percentage string
 * and, on import, parse it back and post it to the gauge named AngleValve-Input.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class AngleValve_c : MonoBehaviour {
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    public AnimationCurve flowRate;
    public float val = 0.0f;
    DHMechanism myMech;

    public ParticleSystem water;

    #region Mech Builder
    /// <summary>
    /// Reads the whole text asset as one XML list of mechanism records; if the XML is malformed,
    /// Deserialize throws and Start stops before subscribing.
    /// </summary>
    private List<DHMechanism.DHMechanismData> ReadMechDataFromXML(){
        List<DHMechanism.DHMechanismData> toRet = new List<DHMechanism.DHMechanismData>();
        using(StringReader reader = new StringReader(mechanismData.text)){
            XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
            toRet = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
        }
        return toRet;
    }
    #endregion

    void OnDestroy () {
        // Removes the handler from the static event so that later changes no longer reach this
        // destroyed object.
        AngleValve_m.VariableChange -= OnVariableChange;
    }
    
    void Start(){
        List<DHMechanism.DHMechanismData> mechStateArray = ReadMechDataFromXML();
        foreach(DHMechanism.DHMechanismData md in mechStateArray){
            DHMechanism t = Instantiate(mechPrefab) as DHMechanism;
            t.transform.parent = transform;
            t.SetupFromData(md);
        }
        // Runs after the loop so the mechanisms built from the XML already exist under this
        // transform.
        myMech = transform.FindChild("DHMechanism").GetComponent<DHMechanism>();

        AngleValve_m.VariableChange += OnVariableChange;
        // Applies the current screwLevel once at startup instead of waiting for the first change.
        OnVariableChange();

        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    #region Mech Calling Functions
    void OnVariableChange(){
        myMech.SetQ("TranslationLink", AngleValve_m.screwLevel * 1f);
        // For example, screwLevel 1 gives 1 * 360 * -2.5 = -900 degrees, two and a half turns in
        // the negative direction, and an emission rate of 200.
        float currRot = AngleValve_m.screwLevel * 360f * -2.5f;
        myMech.SetQ("RotationLink", currRot);
        water.emissionRate = 200f * AngleValve_m.screwLevel;
    }
    #endregion

    #region Notification Methods
    void SubmitVariablesForPresentationSlide(){
        //only thing here is valve level
        string text = (AngleValve_m.screwLevel*100f).ToString();
        Debug.Log("set: " + text);

        //submit it to the presenter controller
        PresenterController.use.SubmitInteractiveVariables(text);
    }

    void ApplyVariablesFromPresentationSlide(Notification n){
        string s_vars = (string)n.data;
        if(string.IsNullOrEmpty(s_vars)) return;

        //only thing here is screw level
        float i_level;
        // Text that is not a number is ignored, and the valve stays unchanged.
        if(float.TryParse(s_vars, out i_level) == false) return;
        Debug.Log("got it back: " + i_level);

        StartCoroutine(AdjustVariablesSmoothly(i_level));
    }

    IEnumerator AdjustVariablesSmoothly(float finalOpening){
        float startOpening = AngleValve_m.screwLevel;
        float duration = 0.5f;
        float passedTime = 0;

        AnimationCurve ac = AnimationCurve.EaseInOut(0f,0f,1f,1f);
        while (passedTime < duration) {
            float val = ac.Evaluate(passedTime/duration);
            yield return null;
            passedTime += Time.deltaTime;
        }

        // Posted after the loop has waited about half a second of frame time; finalOpening keeps
        // the 0–100 scale of the slide string.
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("AngleValve-Input", finalOpening));
    }
    #endregion
}
