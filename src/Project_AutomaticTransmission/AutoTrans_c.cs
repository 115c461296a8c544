/*
 * Animates a gearbox model built from XML, driven by AutoTrans_m rpm and gear. Each frame the
 * input side turns with rpm; gear is mapped to a shift-cam angle theta or, for zero and negative
 * gear, to a reverse fork travel rK, and theta windows pick which ratio feeds the output shaft.
 * Gear and rpm then ease toward their desired values, so the drawing uses the previous frame's
 * values. Slide data carries gear and rpm tab separated; gear is set directly and rpm goes through
 * the "AutoTrans-Input" gauge.
 */
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class AutoTrans_c : MonoBehaviour {
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
    public AnimationCurve fork12;
    public AnimationCurve fork34;
    public AnimationCurve fork56;
    DHMechanism myMech;

    public float collarMovement = 0f;
    public float shiftLinkMovement = 0f;
    public float offset = 0f;

    /// <summary>
    /// Ratios between input and output per gear; each GearNInput below turns by output over its
    /// ratio, so the engaged gear turns with the input.
    /// </summary>
    float ratio1 = (1.0f/0.4375f);
    float ratio2 = 1.5f;
    float ratio3 = 1.0344827f;
    float ratio4 = 0.7741935f;
    float ratio5 = (1.0f/1.6f);
    float ratio6 = 0.42857143f;
    float ratioRevIdle = 1.1428572f; //8:7
    float ratioIdleOut = 1.0f/0.5f;

    private List<DHMechanism.DHMechanismData> ReadMechDataFromXML() {
        List<DHMechanism.DHMechanismData> toRet = new List<DHMechanism.DHMechanismData>();
        using (StringReader reader = new StringReader(mechanismData.text)) {
            XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));
            toRet = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);
        }
        return toRet;
    }

    void Start() {
        List<DHMechanism.DHMechanismData> mechStateArray = ReadMechDataFromXML();
        foreach (DHMechanism.DHMechanismData md in mechStateArray) {
            DHMechanism t = Instantiate(mechPrefab) as DHMechanism;
            t.transform.parent = transform;
            t.SetupFromData(md);
        }
        myMech = GetComponentInChildren<DHMechanism>();

        NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
        NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
    }

    void Update() {
        // Same rpm*6*deltaTime step as the alternator; the input and dog links turn with it
        // whatever the gear.
        float rev = AutoTrans_m.rpm * 6f * Time.deltaTime;
        myMech.MoveQ("InputLink", rev);
        myMech.MoveQ("Dog1_2Link", rev);
        myMech.MoveQ("Dog3_4Link", rev);
        myMech.MoveQ("Dog5_6Link", rev);
        myMech.MoveQ("DogRevLink", rev);
        float theta = 360f;
        float rK = 0f;

        // Positive gear maps to cam angle (1-gear)*360, so gear 0.8 gives 72; zero or negative
        // gear parks the cam at 360 and sets rK = gear*0.09, so -1 gives -0.09.
        if (AutoTrans_m.gear > 0f) {
            theta = (1f - AutoTrans_m.gear) * 360f;
            rK = 0f;
        } else {
            theta = 360f;
            rK = AutoTrans_m.gear * 0.09f;
        }

        myMech.SetQ("ShiftCamLink", theta);
        myMech.SetQ("Fork1_2Link", fork12.Evaluate(theta));
        myMech.SetQ("Fork3_4Link", fork34.Evaluate(theta));
        myMech.SetQ("Fork5_6Link", fork56.Evaluate(theta));
        myMech.SetQ("ForkRevLink", rK);
        myMech.SetQ("ReverseShifterLink", rK * 127f);
        // Shifter and collar follow theta linearly: at theta 72 the shifter is 1 + 13.73*0.2,
        // about 3.75, and the collar 0.0374.
        myMech.SetQ("ShifterLink", 1f - (theta / 360f) * (-13.73f) );
        myMech.SetQ("ShiftCollarLink", (theta / 360f) * (0.187f));

        float outputRPM = 0f;

        // Bounds are strict and leave gaps; a theta between windows with rK above -0.02 gives zero
        // output, as in neutral. Theta 72 falls in the second window, so output is rev*1.5.
        // Reverse needs gear at or below about -0.22, since gear above zero keeps rK at 0.
        if (theta > 10f && theta < 46f) {
            outputRPM = rev * ratio1;
        } else if (theta > 54f && theta < 86f) {
            outputRPM = rev * ratio2;
        } else if (theta > 119f && theta < 140f) {
            outputRPM = rev * ratio3;
        } else if (theta > 160f && theta < 180f) {
            outputRPM = rev * ratio4;
        } else if (theta > 210f && theta < 240f) {
            outputRPM = rev * ratio5;
        } else if (theta > 253f && theta < 280f) {
            outputRPM = rev * ratio6;
        } else if (rK <= -0.02f) {
            // Reverse goes through the idler: rev times 8/7 times 2, negated.
            outputRPM = -1f * rev * ratioRevIdle * ratioIdleOut;
        }

        myMech.MoveQ("OutputShaftLink", -1f * outputRPM);

        // Dividing by each ratio makes the engaged gear turn at rev; in second, Gear2Input gets
        // rev*1.5/1.5. In reverse, GearRevInput works out to rev the same way.
        myMech.MoveQ("Gear1Input", outputRPM * 1f / ratio1);
        myMech.MoveQ("Gear2Input", outputRPM * 1f / ratio2);
        myMech.MoveQ("Gear3Input", outputRPM * 1f / ratio3);
        myMech.MoveQ("Gear4Input", outputRPM * 1f / ratio4);
        myMech.MoveQ("Gear5Input", outputRPM * 1f / ratio5);
        myMech.MoveQ("Gear6Input", outputRPM * 1f / ratio6);
        myMech.MoveQ("IdleLink", outputRPM * 1f / ratioIdleOut);
        myMech.MoveQ("GearRevInput", -1f*outputRPM * 1f / ratioIdleOut * 1f / ratioRevIdle);

        // The scaling comes after the gear links, so they use the unscaled output.
        outputRPM *= 0.2777778f;
        myMech.MoveQ("OutputGearLink", -outputRPM);

        // The factor deltaTime*10 closes about a sixth of the gap per frame at 60 fps, and each
        // change raises VariableChange.
        AutoTrans_m.rpm = Mathf.Lerp(AutoTrans_m.rpm, AutoTrans_m.desiredRPM, Time.deltaTime * 10f);
        AutoTrans_m.gear = Mathf.Lerp(AutoTrans_m.gear, AutoTrans_m.desiredGear, Time.deltaTime * 10f);
    }

    #region Notification Methods
    void SubmitVariablesForPresentationSlide(){
        //gear and RPM, tab separated
        string text = AutoTrans_m.gear.ToString() + "\t" + AutoTrans_m.rpm.ToString();

        //submit it to the presenter controller
        PresenterController.use.SubmitInteractiveVariables(text);
    }

    void ApplyVariablesFromPresentationSlide(Notification n){
        string s_vars = (string)n.data;
        if(string.IsNullOrEmpty(s_vars)) return;

        string[] s_gear_rpm = s_vars.Split('\t');
        // Exactly two tab-separated fields are required; anything else, or either field failing to
        // parse, is ignored.
        if(s_gear_rpm.Length != 2) return;

        //gear and RPM
        float gear, rpm;
        if(float.TryParse(s_gear_rpm[0], out gear) == false || float.TryParse(s_gear_rpm[1], out rpm) == false) return;

        //apply the gear directly, the RPM through the gauge
        AutoTrans_m.desiredGear = gear;
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdateGaugeSmooth", new CSGauge.Data("AutoTrans-Input", rpm));
    }
    #endregion
}
