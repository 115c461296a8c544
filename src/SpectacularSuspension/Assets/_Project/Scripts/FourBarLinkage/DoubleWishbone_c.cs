/*
 * Drives a double-wishbone suspension model. On Start it deserializes a list of mechanism
 * descriptions from an XML text asset and instantiates and configures a prefab under this object
 * for each one. It then finds named child links and builds a four-bar linkage from left-side
 * positions expressed in the lower link's local frame. Whenever DoubleWishbone_m raises
 * VariableChange, the linkage is solved for the current flex, and the angle changes, flex and
 * steering are written as joint values to the left, right and torsional mechanisms. The handler
 * depends on fields set in Start, which subscribes only as its last step; OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class DoubleWishbone_c : MonoBehaviour {

    #region Class
    /// <summary>
    /// Solves a planar four-bar loop A-B-C-D where the side AB turns by a flex angle about A,
    /// returning each corner angle's change from the pose captured at construction.
    /// </summary>
    public class FourBarLinkage
    {
        float _flex;
        float _thetaA;
        float _thetaB;
        float _thetaC;
        float _thetaD;

        // lengths
        float lAB;
        float lBC;
        float lCD;
        float lAD;

        // initial conditions
        float homeThetaA;
        float homeThetaB;
        float homeThetaC;
        float homeThetaD;
        
        // VECTORS FOR REFERENCE
        // points A and D are parent frames
        Vector3 vAB;
        Vector3 vAD;

        /// <summary>
        /// The vectors must be set before CalculateThetas; since _flex is still 0 at this point,
        /// the angles it produces become the rest-pose home angles.
        /// </summary>
        public FourBarLinkage(Vector3 A, Vector3 B, Vector3 C, Vector3 D)
        {
            lAB = Vector3.Distance(A, B);
            lBC = Vector3.Distance(B, C);
            lCD = Vector3.Distance(C, D);

            lAD = Vector3.Distance(A, D);

            vAB = B - A;
            vAD = D - A;

            CalculateThetas();

            homeThetaA = _thetaA;
            homeThetaB = _thetaB;
            homeThetaC = _thetaC;
            homeThetaD = _thetaD;
        }

        public void GetChangeInAngles(float flex, out float deltaA, out float deltaB, out float deltaC, out float deltaD)
        {
            deltaA = deltaB = deltaC = deltaD = 0.0f;

            _flex = flex;

            CalculateThetas();

            // Angles are solved in radians, and deltas are returned in degrees; for a flex of 0
            // the thetas equal the home values, so every delta is 0.
            deltaA = (_thetaA - homeThetaA) * Mathf.Rad2Deg;
            deltaB = (_thetaB - homeThetaB) * Mathf.Rad2Deg;
            deltaC = (_thetaC - homeThetaC) * Mathf.Rad2Deg;
            deltaD = (_thetaD - homeThetaD) * Mathf.Rad2Deg;
        }
        
        private void CalculateThetas()
        {
            // Rotated vAB. the new vector : vel vector
            Quaternion rotation = Quaternion.Euler(0, 0, _flex);
            // Quaternion.Euler takes degrees, so flex is in degrees; the rotation is about Z only,
            // keeping the loop in the XY plane.
            Vector3 vel = rotation * vAB;

            // get the length of vAD - vel
            float d = Vector3.Distance(vAD, vel);

            // apply law of cosines
            _thetaA = Mathf.Acos ( ( lAB * lAB  + lAD * lAD - d * d )/(2.0f * lAB  * lAD)  );

			// apply law of cosines
			_thetaC = Mathf.Acos ( (lBC * lBC +  lCD * lCD - d * d)/(2.0f * lBC * lCD) );

			// apply law of sines
			_thetaB = Mathf.Asin ( (lCD * Mathf.Sin(_thetaC))/d) + Mathf.Asin((lAD * Mathf.Sin(_thetaA))/d);

			// The four interior angles of a quadrilateral sum to 2π, so the angle at D follows
			// from the other three.
			_thetaD = 2.0f * Mathf.PI - _thetaA - _thetaB - _thetaC;
        }

        public void DrawDebug()
        {
            Debug.Log("Lengths: " + lAB + ", " + lBC + ", " + lCD + ", " + lAD);
            Debug.Log("Vectors:  " + vAB + ", " + vAD);

            // Only the home angle at A is logged.
            Debug.Log("Home thetas: " + homeThetaA);
        }
    }
    #endregion

    #region Variables
    public TextAsset mechanismData;
    public DHMechanism mechPrefab;
	private  FourBarLinkage myFourBar;

    // cheat, saving references rather than iterating to find them
    private DHMechanism upperLeft;
    private DHMechanism lowerLeft;

    private DHMechanism upperRight;
    private DHMechanism lowerRight;

    DHMechanism torision;
    #endregion

    private List<DHMechanism.DHMechanismData> ReadMechDataFromXML()
    {
        List<DHMechanism.DHMechanismData> mechData = new List<DHMechanism.DHMechanismData>();

        // The whole asset text must be one serialized List of DHMechanismData; a null
        // mechanismData fails before any mechanism is created.
        using (StringReader reader = new StringReader(mechanismData.text))
        {
            // deserialize XML from textAsset into List<DHMechanismData>
            
            // create serializer for DHMechanism.DHMechanismData
            XmlSerializer serializer = new XmlSerializer(typeof(List<DHMechanism.DHMechanismData>));

            mechData = (List<DHMechanism.DHMechanismData>)serializer.Deserialize(reader);

        }
        return mechData;
    }



    void OnDestroy()
    {
        DoubleWishbone_m.VariableChange -= OnVariableChange;
    }

    void Start()
    {
        // deserialize data for two DHmechanisms
        List<DHMechanism.DHMechanismData> mechData = ReadMechDataFromXML();

        // Instantiate mechPrefabs
        foreach (DHMechanism.DHMechanismData data in mechData)
        {
            // Each instance is parented before setup; the name lookups below expect matching
            // children under this transform once this loop has run.
            DHMechanism dh = (DHMechanism)Instantiate(mechPrefab);
            dh.transform.parent = this.transform;
            dh.SetupFromData( data );
        }


        // Use shown lengths for our four bar linkage
        // this way we can see visualization
        Transform lowerLink = transform.FindChild("LeftSideLower");
        Transform lowerLink2 = lowerLink.FindChild("link01");

        Transform upperLink = transform.FindChild("LeftSideUpper");
        Transform upperLink2 = upperLink.FindChild("Link");

        // All points are in lowerLink's local frame, so A is its origin, B the lower link01, C the
        // upper Link and D the upper link's origin.
        myFourBar = new DoubleWishbone_c.FourBarLinkage(Vector3.zero,
                                                        lowerLink.InverseTransformPoint(lowerLink2.position),
                                                        lowerLink.InverseTransformPoint(upperLink2.position), 
                                                        lowerLink.InverseTransformPoint(upperLink.position));


        upperLeft = upperLink.GetComponent<DHMechanism>();
        lowerLeft = lowerLink.GetComponent<DHMechanism>();
        
        DHMechanism lowerRightDH = transform.FindChild("RightSideLower").GetComponent<DHMechanism>();
        lowerRight = lowerRightDH;

        DHMechanism upperRightDH = transform.FindChild("RightSideUpper").GetComponent<DHMechanism>();
        upperRight = upperRightDH;



        DHMechanism torDH = transform.FindChild("torisonalDH").GetComponent<DHMechanism>();
        torision = torDH;

        DoubleWishbone_m.VariableChange += OnVariableChange;
    }

    private void ApplyVariablesFromPresentationSlide(string varaiblesToApply)
    {
        if (string.IsNullOrEmpty(varaiblesToApply))
            return;
        
        // Expects exactly two tab-separated numbers, for example "10\t5" gives flex 10 and
        // steering 5; any other shape or a parse failure leaves the values unchanged.
        string[] remotelyEnteredVariables = varaiblesToApply.Split('\t');
        if (remotelyEnteredVariables.Length != 2)
            return;
        
        float _finalFlex;
        float _finalSteering;
        if (!float.TryParse(remotelyEnteredVariables[0], out _finalFlex) || !float.TryParse(remotelyEnteredVariables[1], out _finalSteering))
            return;
        
        StartCoroutine(AdjustFlexSteering(_finalFlex, _finalSteering));
    }
    
    private IEnumerator AdjustFlexSteering(float finalFlex, float finalSteering)
    {
        float startFlex = DoubleWishbone_m.flex;
        float startSteering = DoubleWishbone_m.steering;
        float duration = 0.5f;
        float passedTime = 0f;
        AnimationCurve ac = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        
        // Each frame eases from the start to the final values over 0.5 s; the time advances after
        // the yield, so the first frame applies the start values.
        while (passedTime < duration)
        {
            float val = ac.Evaluate(passedTime/duration);
            DoubleWishbone_m.flex = Mathf.Lerp(startFlex, finalFlex, val);
            DoubleWishbone_m.steering = Mathf.Lerp(startSteering, finalSteering, val);
            yield return null;
            passedTime += Time.deltaTime;
        }
        //set the final variables to their final values
        DoubleWishbone_m.flex = finalFlex;
        DoubleWishbone_m.steering = finalSteering;
    }

    // need to detect when flex changes,
    // solve then apply change
    void OnVariableChange()
    {
        float dA, dB, dC, dD;
        // The handler solves the four-bar for the current flex; the lower joint takes flex
        // directly as its angle, while the upper arm follows the negated change at D.
        myFourBar.GetChangeInAngles ( DoubleWishbone_m.flex, out dA, out dB, out dC, out dD);

        
        upperLeft.SetQ( "Link", -dD );


        // left mechanism
        lowerLeft.SetQ("link01", DoubleWishbone_m.flex );
        lowerLeft.SetQ("link12", dB );
        lowerLeft.SetQ("link23", DoubleWishbone_m.steering);


        // right movement mirrores to left
        upperRight.SetQ( "link", -dD  );
        lowerRight.SetQ("link01", DoubleWishbone_m.flex);
        lowerRight.SetQ("link12", dB  );
        lowerRight.SetQ("link23", DoubleWishbone_m.steering);


        // torisional
        torision.SetQ( "link", -DoubleWishbone_m.flex );

    }
}
