/*
 * Moves its object by each "DoWalk_CAVE" direction scaled by speed, and tweens it back to its
 * start on "Home_CAVE".
 */
using UnityEngine;

public class CAVE_Walk : MonoBehaviour {
    
    public float speed;
    
    private Vector3 initialPosition;
    public float homeSpeed = 0.01f;

	void Start () 
    {
        initialPosition = transform.position;
        NotificationCenter.DefaultCenter().AddObserver( this, "DoWalk_CAVE" );
        NotificationCenter.DefaultCenter().AddObserver( this, "Home_CAVE" );
	}

    void DoWalk_CAVE(Notification n)
    {
        Vector3 newPan = (Vector3)n.data;
        // Translate works in local space by default; for example, speed 0.1 with (1,0,0) moves 0.1
        // along the object's own X axis.
        transform.Translate( newPan * speed );
    }

    void Home_CAVE()
    {
        iTween.EaseType easetype = iTween.EaseType.easeInOutQuad;
        
        iTween.MoveTo (gameObject, iTween.Hash("position",  initialPosition, "speed", homeSpeed, "easetype", easetype));
    }
}
