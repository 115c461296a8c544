/*
 * Fixes the anatomy object under the wand to the wand while a "PressOnAnatomy" notification with
 * true is in effect. On true, it records the hit object's position in wand-local space and its
 * rotation relative to the wand, locks the stylus and posts "OnPeelStart" with that object. On
 * false, it unlocks and posts "OnPeelEnd". LateUpdate then keeps the object rigidly attached.
 */
using System.Collections.Generic;
using UnityEngine;

public class CAVE_PeelWithWand : MonoBehaviour {
    
    bool _doPeel;
    
    Vector3     _positionOffest;
    Quaternion  _rotationOffset;
    Transform   _peeledObject;

	void Start () {
        NotificationCenter.DefaultCenter( ).AddObserver( this, "PressOnAnatomy" );
	}

    void PressOnAnatomy( Notification n ) {
        // The notification data must be a bool: true starts a peel and false ends it.
        bool yesNo = (bool)n.data;
        
        if( yesNo) {
            // Takes the object from UICamera.lastHit, the most recent wand raycast.
            _peeledObject           = UICamera.lastHit.transform;
            _positionOffest         = CAVE_Wand.use.transform.InverseTransformPoint( _peeledObject.position );
            _rotationOffset         = Quaternion.Inverse(CAVE_Wand.use.transform.rotation) * _peeledObject.rotation;
            List<GameObject> olist  = new List<GameObject>();
            olist.Add(_peeledObject.gameObject);

            NotificationCenter.DefaultCenter().PostNotification(this, "SetLockStylus", true);
            
            NotificationCenter.DefaultCenter().PostNotification(this, "OnPeelStart", olist);
            _doPeel = true;
        } else {
            NotificationCenter.DefaultCenter().PostNotification(this, "SetLockStylus", false);
            
            NotificationCenter.DefaultCenter().PostNotification(this, "OnPeelEnd");
            _doPeel = false;
        }
    }

    void LateUpdate() {
        if( !_doPeel) return;

        _peeledObject.rotation  = CAVE_Wand.use.transform.rotation * _rotationOffset;
        // The offset is in wand space, so turning the wand swings the object around the wand,
        // unlike CAVE_MimicWand's world-space translation.
        _peeledObject.position  = CAVE_Wand.use.transform.TransformPoint( _positionOffest );
    }
}
