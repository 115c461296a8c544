/*
 * Keeps a connecting rod and piston in step with a rotating crank. Start waits half a second,
 * fills in missing links from this object and its first child and grandchild, records three
 * reference points in the mechanism root's space, and stores the rod angle of the starting pose.
 * After that, each OnJointMove from the crank rebuilds the piston plane and cylinder axis in world
 * space, derives rod and crank angles from the crank's signed distance to that plane, and writes
 * them to the connecting and piston links.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DHCrankAndPiston : MonoBehaviour
{

    public DHLink_v2 crankshaftLink;
    public DHLink_v2 connectingLink;
    public DHLink_v2 pistonLink;

    Transform root;
    Vector3 _p1_root;
    Vector3 _p2_root;
    Vector3 _p3_root;

    bool mSetup;
    float initialPistonOffset;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        if (crankshaftLink == null)
        {
            crankshaftLink = GetComponent<DHLink_v2>();
        }
        if (connectingLink == null)
        {
            Transform child = transform.GetChild(0);
            if (child == null)
            {
                yield break;
            }
            connectingLink = child.GetComponent<DHLink_v2>();
            // The piston link is looked up here only when the connecting link was also missing.
            if (pistonLink == null)
            {
                child = child.GetChild(0);
                pistonLink = child.GetComponent<DHLink_v2>();
            }
        }

        root = crankshaftLink.myMechanism.transform;
        crankshaftLink.OnJointMove += OnJointMove;
        // Parent position, piston position and a point one unit back along the parent's local z
        // define the piston plane; holding them relative to root lets PistonPlane rebuild it as
        // the mechanism moves.
        _p1_root = PelteTo.Utilities.MakeVectorLocal(transform.parent.position, root);
        _p2_root = PelteTo.Utilities.MakeVectorLocal(pistonLink.transform.position, root);
        _p3_root = PelteTo.Utilities.MakeVectorLocal(transform.parent.TransformPoint(Vector3.back), root);
        Plane pistonPlane = PistonPlane();
        float crankHeight = pistonPlane.GetDistanceToPoint(crankshaftLink.transform.position);
        float crankLength = connectingLink.a;
        // crankLength here is the connecting link's a, so this equals the rod angle OnJointMove
        // computes for the starting pose, making piston movement 0 there.
        initialPistonOffset = Mathf.Asin(crankHeight / crankLength) * Mathf.Rad2Deg;

        mSetup = true;
    }

    Plane PistonPlane()
    {
        Vector3 p1 = PelteTo.Utilities.MakeVectorGlobal(_p1_root, root);
        Vector3 p2 = PelteTo.Utilities.MakeVectorGlobal(_p2_root, root);
        Vector3 p3 = PelteTo.Utilities.MakeVectorGlobal(_p3_root, root);
        Plane plane = new Plane(p1, p2, p3);
        return plane;
    }

    Vector3 CylinderAxis()
    {
        Vector3 p1 = PelteTo.Utilities.MakeVectorGlobal(_p1_root, root);
        Vector3 p2 = PelteTo.Utilities.MakeVectorGlobal(_p2_root, root);
        Vector3 cylAxis = Vector3.Normalize(p2 - p1);
        return cylAxis;
    }

    void OnDestroy()
    {
        if (crankshaftLink != null)
        {
            crankshaftLink.OnJointMove -= OnJointMove;
        }
    }

    void OnJointMove()
    {
        if (!mSetup)
        {
            return;
        }

        if (crankshaftLink.myMechanism.ignoreConstrains)
        {
            return;
        }

        Plane pistonPlane = PistonPlane();
        Vector3 cylinderAxis = CylinderAxis();
        float crankLength = crankshaftLink.a;
        float connLength = connectingLink.a;


        float angle = Vector3.Angle(transform.position - root.position, cylinderAxis);

        float crankHeight = pistonPlane.GetDistanceToPoint(crankshaftLink.transform.position);
        float ratio = crankHeight / connLength;
        float alpha_conrod = 0;
        // Snapping ratios within float tolerance of ±1 to ±90 keeps Asin from returning NaN when
        // rounding lands just past 1.
        if (Mathf.Approximately(ratio, 1))
        {
            alpha_conrod = 90;
        }
        else if (Mathf.Approximately(ratio, -1))
        {
            alpha_conrod = -90;
        }
        else
        {
            alpha_conrod = Mathf.Asin(crankHeight / connLength) * Mathf.Rad2Deg;
        }


        ratio = crankHeight / crankLength;
        float alpha_crank = 0;
        if (Mathf.Approximately(ratio, 1))
        {
            alpha_crank = 90;
        }
        else if (Mathf.Approximately(ratio, -1))
        {
            alpha_crank = -90;
        }
        else
        {
            alpha_crank = Mathf.Asin(crankHeight / crankLength) * Mathf.Rad2Deg;
        }


        // Signed height and whether the crank offset points along or against the cylinder axis
        // pick the quadrant: height 0.5, crank a 1 and rod a 2 give alpha_crank 30 and
        // alpha_conrod about 14.5, so 315.5 when angle is below 90 and 195.5 otherwise.
        float crankAngle = 0;
        if (crankHeight >= 0)
        {
            if (angle < 90)
            {
                crankAngle = 360 - alpha_conrod - alpha_crank;
            }
            else
            {
                crankAngle = 180 + alpha_crank - alpha_conrod;
            }
        }
        else
        {
            if (angle > 90)
            {
                crankAngle = 180 + alpha_crank - alpha_conrod;
            }
            else
            {
                crankAngle = -alpha_crank - alpha_conrod;
            }
        }

        float psi = alpha_conrod;
        connectingLink.movement = crankAngle - connectingLink.theta;


        pistonLink.movement = psi - initialPistonOffset;
    }
}
