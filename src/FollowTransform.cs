/*
 * Moves or rotates this transform in world space and calls the virtual PostNotification after each
 * change so subclasses can react. InitializeAt sets the pose without notifying.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
	
	public virtual void InitializeAt( Vector3 position, Quaternion rotation ){
		transform.position = position;
		transform.rotation = rotation;
	}
	
	public void DoRotate( Vector3 axis, float ang ){
		transform.Rotate( axis, ang, Space.World );
		PostNotification();
	}
	
	public void DoRotate( Quaternion relative ){
		Quaternion oldRot = transform.rotation;
		// Left-multiplying applies the relative rotation in world space, after the current one.
		Quaternion newRot = relative * oldRot;
		transform.rotation = newRot;
		PostNotification();
	}
	
	public void DoTranslate( Vector3 disp ){
		transform.Translate( disp, Space.World );
		PostNotification();
	}
	
	public virtual void PostNotification(){

	}
	
}
