/*
 * Makes its object follow the wand while button A is held, and tweens it back to its starting pose
 * on "Home_CAVE". Update watches the shared button flag. On press it records the wand's pose and
 * its own, then subscribes to CAVE_Wand.OnWandMove. On release it unsubscribes. Each move event
 * applies the wand's translation since the press, plus the wand's rotation combined with the
 * recorded offset.
 */
using UnityEngine;

public class CAVE_MimicWand : MonoBehaviour {

    public float homeSpeed = 5f;
    public float homeSpeed_rot = 50;

    private Vector3 initialPosition;
    private Quaternion initialRotation;

    bool _doMimic; 
    Quaternion  _rotationOffset;
    Vector3     _intialWandPosition;
    Vector3     _myInitialPosition;

    void Start() {
        NotificationCenter.DefaultCenter().AddObserver(this, "Home_CAVE");

        // The home pose is whatever the object has when Start runs.
        initialPosition = transform.position;
        initialRotation = transform.rotation;
    }
	
	// Update is called once per frame
	void Update () {
	    if( CAVE_Wand.use.btnA_IsPressed != _doMimic) {
            _doMimic = CAVE_Wand.use.btnA_IsPressed;

            if( _doMimic) {
                _intialWandPosition = CAVE_Wand.use.transform.position;
                _myInitialPosition = transform.position;
                // Chosen so that wand rotation times offset equals the object's rotation at the
                // press, which keeps their relative orientation while following.
                _rotationOffset = Quaternion.Inverse(CAVE_Wand.use.transform.rotation) * transform.rotation;
                CAVE_Wand.use.OnWandMove += HandleOnWandMove;
            } else {
                CAVE_Wand.use.OnWandMove -= HandleOnWandMove;
            }
        }
	}

    void HandleOnWandMove ()
    {
        // The translation is not rotated about the wand. If the wand moved from (0,1,0) to
        // (0,1,2), the object moves +2 in z from its own pose at the press.
        Vector3 deltaPos = (CAVE_Wand.use.transform.position - _intialWandPosition);
       
       transform.position = deltaPos + _myInitialPosition;
       transform.rotation = CAVE_Wand.use.transform.rotation * _rotationOffset;
    }

    // The wand can't actually be homed via the Wii controller, but this is useful for keyboard control.
    void Home_CAVE()
    {
        iTween.EaseType easetype = iTween.EaseType.easeInOutQuad;

        // Speed-based tweens, so the homing time grows with the distance and angle to cover.
        iTween.MoveTo(gameObject, iTween.Hash("position", initialPosition, "speed", homeSpeed, "easetype", easetype));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", initialRotation.eulerAngles, "speed", homeSpeed_rot, "easetype", easetype));
    }
}
