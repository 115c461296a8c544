/*
 * Slaves the movement of the DHLink_v2 on this object to inputLink, recomputed whenever inputLink
 * raises OnJointMove, unless the mechanism has ignoreConstrains set.
 */
using UnityEngine;

public class DHConstraint : MonoBehaviour
{
    public DHLink_v2 inputLink;
    public enum ConstraintType { RelativeRatio, AbsoluteRatio, Curve};
    public ConstraintType constraintType;
    public float ratio;
    public AnimationCurve movementCurve;

    private DHLink_v2 myLink;

    void OnEnable()
    {
        if (inputLink != null)
        {
            inputLink.OnJointMove += OnJointMove;
        }
    }

    void OnDestroy()
    {
        if (inputLink != null)
        {
            inputLink.OnJointMove -= OnJointMove;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Keeps the whole object alive across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnJointMove()
    {
        if (myLink == null)
        {
            myLink = GetComponent<DHLink_v2>();
        }
        if (myLink.myMechanism.ignoreConstrains)
        {
            return;
        }

        float linkDelta = inputLink.delta;
        if (constraintType == ConstraintType.RelativeRatio)
        {
            // Relative mode accumulates: an input delta of 2 with ratio 0.5 adds 1 to the current
            // movement, so any existing offset is kept.
            myLink.movement += linkDelta * ratio;
        }
        else if (constraintType == ConstraintType.AbsoluteRatio)
        {
            myLink.movement = inputLink.movement * ratio;
        }
        else if (constraintType == ConstraintType.Curve)
        {
            // The curve's time axis is the input link's movement.
            myLink.movement = movementCurve.Evaluate(inputLink.movement);
        }
    }
}
