/*
 * Keeps a set of game objects moving rigidly with this component's transform. Each follower stores
 * its position and rotation relative to this transform when it is added or when InitializeAt runs.
 * PostNotification turns that stored offset back through this transform's current pose into the
 * follower's parent space, then passes the result to the follower's PositionAndOrientation
 * component. SetFollower and SetFollowerList replace the whole list.
 */
using UnityEngine;
using System.Collections.Generic;


public class FollowTransform_Anatomy : FollowTransform {

	private class Follower {
		public string objectID;
		public Transform parent;
		public GameObject myGO;
		
		
		Transform _follower;
		Transform _movementRoot;
		Vector3 _positionOffset;
		Quaternion _rotationOffset;
		public Follower( GameObject go, Transform movementRoot ){
			_follower = go.transform;
			parent = _follower.parent;
			_movementRoot = movementRoot;
			myGO = go;
			
			PelteTo.SceneObject mySO = go.GetComponent<PelteTo.SceneObject>();
			if( mySO != null ){
				objectID = mySO.myID;
			} else{
				Debug.LogWarning("Trying setup follow transfer on an object without a Scene Object component: " + go.name);
				objectID = "NA";
			}
			
			
			UpdateOffset();
		}

		public void UpdateOffset(){
			if( _movementRoot == null || _follower == null ){
				// If either transform has been destroyed, this clears the followers of the first
				// FollowTransform_Anatomy found in the scene instead of storing an offset.
				FollowTransform_Anatomy follow = FindObjectOfType(typeof(FollowTransform_Anatomy)) as FollowTransform_Anatomy;
				follow.Clear();
				return;
			}

			// Offsets are kept in the movement root's local space: with the root unrotated at
			// (1,0,0), a follower at (3,0,0) stores (2,0,0).
			_positionOffset = _movementRoot.InverseTransformPoint( _follower.position );
			_rotationOffset = Quaternion.Inverse(_movementRoot.rotation) * _follower.rotation;
		}
		
		public Vector3 GetPosition(){
			// Continuing that example, if the root has moved to (5,0,0), the world point becomes
			// (7,0,0), which is then expressed in the follower's parent space as a local position.
			Vector3 wtPosition = _movementRoot.TransformPoint( _positionOffset );
			return parent.InverseTransformPoint( wtPosition );
		}
		
		public Quaternion GetRotation(){
			Quaternion newWtLocRot = _movementRoot.rotation * _rotationOffset;
			return Quaternion.Inverse(parent.rotation) * newWtLocRot;
		}
	}

	private List<Follower> _myFollowers = new List<Follower>();
	
	public List<GameObject> followingMe{
		get{
			List<GameObject> retList = new List<GameObject>();
			foreach( Follower f in _myFollowers){
				retList.Add(f.myGO);
			}
			return retList;
		}
	}
	
	public void Clear(){
		_myFollowers.Clear();
	}
	
	public void SetFollower( GameObject go ){
		_myFollowers.Clear();
		Follower f = new Follower(go, transform);
		_myFollowers.Add(f);
	}
	
	public void SetFollowerList( List<GameObject> followers ){
		_myFollowers.Clear();
		foreach( GameObject obj in followers ){
			Follower f = new Follower(obj, transform);
			_myFollowers.Add(f);
		}
	}
	
	public override void InitializeAt( Vector3 position, Quaternion rotation ){
		base.InitializeAt( position, rotation );
		// This loops over a copy because UpdateOffset can call Clear, which would otherwise change
		// the list during enumeration and throw.
		foreach(Follower f in new List<Follower>(_myFollowers)){
			f.UpdateOffset();
		}
	}
	
	public override void PostNotification (){

		foreach(Follower f in _myFollowers){
			
			PositionAndOrientationData data = new PositionAndOrientationData(f.objectID, f.GetPosition(), f.GetRotation() );
			data.objectGO.GetComponent<PelteTo.PositionAndOrientation>().SetPositionAndOrientation(data);
		}

	}
}
