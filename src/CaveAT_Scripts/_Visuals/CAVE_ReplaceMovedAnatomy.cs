/*
 * On "Home_CAVE", tweens each object that PositionandOrientationController reports as moved back
 * to its home position and rotation, in local space.
 */
using System.Collections.Generic;
using UnityEngine;

using PelteTo;

public class CAVE_ReplaceMovedAnatomy : MonoBehaviour {
    
    /// <summary>
    /// Duration in seconds of both tweens, unlike the speed-based homing elsewhere.
    /// </summary>
    public float time = 1f;
	
    void Start () {
        NotificationCenter.DefaultCenter().AddObserver(this, "Home_CAVE");
	}

    void Home_CAVE() {
        List<PositionAndOrientation> olist = PositionandOrientationController.use.GetMovedObjects();

        iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;

        foreach( PositionAndOrientation poa in olist) {
            iTween.MoveTo   ( poa.gameObject, iTween.Hash("position",   poa.homePosition,                "time", time, "easetype", easeType, "islocal",true));
            iTween.RotateTo ( poa.gameObject, iTween.Hash("rotation",   poa.homeRotation.eulerAngles,    "time", time, "easetype", easeType, "islocal",true));  
        }
    }
}
