/*
 * Moves the followed anatomy along the line from the camera to this object, scaled by vertical
 * drag. It posts the peel notifications, passing the followed objects at press, so ghost sticking
 * works as it does during a peel.
 */
using UnityEngine;

public class Zoom : MoveWithMouse {

	public float sensitivity;

	Vector3 direction;

	
	void Awake(){
		NotificationCenter.DefaultCenter ().AddObserver (this, "ZoomToggled");
	}
	
	void ZoomToggled( Notification n ){
		bool newValue = (bool) n.data;
		SetEnabled(newValue);
	}
	
	public override void DoPressDown (){
		// The direction is fixed at press, so the zoom axis stays the same for the whole drag.
		direction = transform.position - mainCamera.transform.position;
		direction.Normalize();
		
		NotificationCenter.DefaultCenter ().PostNotification (this, "OnPeelStart", followMe_anatomy.followingMe);
		
	}
	
	public override void DoPressUp (){
		NotificationCenter.DefaultCenter ().PostNotification (this, "OnPeelEnd");
		
	}
	
	
	public override void DoMove( Vector2 delta ){
Debug.Log("Zoom - DoMove sensitivity: " + sensitivity);
		// Example: a delta.y of 5 with sensitivity 0.1 moves 0.5 units along direction.
		Vector3 displacement = delta.y * sensitivity * direction;
		followMe_anatomy.DoTranslate( displacement );
		NotificationCenter.DefaultCenter ().PostNotification (this, "OnPeel");
		
	}
	
}
