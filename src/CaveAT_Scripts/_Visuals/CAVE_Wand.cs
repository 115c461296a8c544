/*
 * Holds shared wand state as a static singleton: the pointing ray, the latest raycast hit and
 * button flags written by input code. It raises OnWandMove whenever its transform moves or turns.
 */
using System;
using UnityEngine;

public class CAVE_Wand : MonoBehaviour {
    public static CAVE_Wand use;

    #region Events
    public event Action OnWandMove;
    #endregion

    public Ray  wandRay;
    public RaycastHit lastHit;


    public bool triggerIsPressed;
    public bool btnA_IsPressed;

    Vector3     _lastPosition;
    Quaternion  _lastOrientation;

    void Awake() {
        // Set in Awake so other components can rely on CAVE_Wand.use from their Start.
        use = this;
    }

    void Start() {
        _lastPosition       = transform.position;
        _lastOrientation    = transform.rotation;
    }

    void Update() {
        if ((_lastPosition != transform.position) || (_lastOrientation != transform.rotation))
        {
            _lastPosition       = transform.position;
            _lastOrientation    = transform.rotation;

            // The ray is rebuilt only when the pose changes, so it keeps its default value until
            // the wand first moves.
            wandRay = new Ray(transform.position, transform.forward);

            // notify we moved                        
            if (OnWandMove != null)  OnWandMove();
        }
    }
    
    
}
