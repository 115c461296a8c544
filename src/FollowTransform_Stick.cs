/*
 * Animates a peeled object back to its home pose. Stick reparents this helper under the target's
 * parent and makes the target its only follower. It then tweens this transform's local position
 * and rotation toward the target's stored home pose with iTween. Each tween update pushes the
 * follower's pose, and on completion the helper posts OnStickEnd and destroys itself.
 */
using UnityEngine;

public class FollowTransform_Stick :  FollowTransform_Anatomy{

	GameObject stickingGO;

	public float time = 0.75f;
	public iTween.EaseType easeType = iTween.EaseType.easeOutBounce;

	Vector3		finalPosition = Vector3.zero;
	Quaternion	finalRotation = Quaternion.identity;

	public void Stick( GameObject go ){
		
		PelteTo.PositionAndOrientation pao = go.GetComponent<PelteTo.PositionAndOrientation>();
		if( pao == null ){
			Debug.Log( string.Format("stick failed because the object {0} does not have a Position and Orienation", go.name) );
			// Without a PositionAndOrientation there is no home pose, so the helper removes
			// itself.
			Destroy( gameObject );
			return;
		}
		finalPosition = pao.homePosition;
		finalRotation = pao.homeRotation;

		// Sharing the target's parent puts the local tween targets and the home pose in the same
		// space.
		transform.parent = go.transform.parent;
		stickingGO = go;
		SetFollower( go );
		
		TriggerMove();
	}
	
	void OnUpdate(){
		PostNotification ();
	}
	
	void OnFinish() {	
		
		KinematicChain_Follower stickingFollower = stickingGO.GetComponent<KinematicChain_Follower>();

		if( stickingFollower != null) {
			// Make sure they are exactly at HomePositionAndOrientation
			PelteTo.PositionAndOrientation pao = stickingGO.GetComponent<PelteTo.PositionAndOrientation>();
			// Objects with a KinematicChain_Follower are snapped exactly to the home pose before
			// the last notification.
			transform.localPosition = pao.homePosition;
			transform.localRotation = pao.homeRotation;
		}
		
		PostNotification();
		NotificationCenter.DefaultCenter ().PostNotification (this, "OnStickEnd");		
		Destroy( gameObject );
	}
	
	public void TriggerMove(){
	
		iTween.MoveTo(this.gameObject,iTween.Hash(
			"name","stick_trans",
			"position",finalPosition,
			"islocal",true,
			"time",time,
			"easetype",easeType,
			"oncomplete","OnFinish",
			"onupdate","OnUpdate"
		));
		
	
		// Rotation runs linearly and ends at three quarters of the move time, 0.5625 s for the
		// default 0.75 s; only the move's completion calls OnFinish.
		iTween.RotateTo(this.gameObject,iTween.Hash(
			"name","stick_rotate",
			"rotation",finalRotation.eulerAngles,
			"islocal",true,
			"time",time * 0.75f,
			"easetype",iTween.EaseType.linear)
		);
	}
}
