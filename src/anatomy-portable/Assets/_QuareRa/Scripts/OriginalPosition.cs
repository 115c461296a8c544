/*
 * Records an object's home pose relative to a reference transform (the parent by default) at
 * Awake. Position is then expressed as a world-space offset from that home point, and rotation
 * relative to the reference rotation times the home rotation. Every setter stores the resulting
 * offsets in lastSetPosition and lastSetRotation, so ReferenceHasMoved can apply them again after
 * the reference moves. MoveMeTo and MoveMeHome animate the offset with an ease-in-out curve, and a
 * running move is cancelled through the shared isMoving and killMovement flags.
 */
using UnityEngine;
using System.Collections;

public class OriginalPosition : MonoBehaviour
{
	public Vector3 homePosition;
	public Quaternion homeQuaternion;
	
	private Transform _reference;

	private Vector3 lastSetPosition = Vector3.zero;
	private Quaternion lastSetRotation = Quaternion.identity;

	private bool isMoving = false;
	private bool killMovement = false;


	public Transform reference
	{
		get
		{
			// Falls back to the parent when nothing is set; it stays null for an object without a
			// parent.
			if( _reference == null )
			{
				_reference = transform.parent;
			}
			return _reference;
		}
		set
		{
			_reference = value;
		}
	}
	

	public void SetCurrentAsHome()
	{
		// The home position is stored in the reference's local space, so it follows the
		// reference's moves and turns.
		homePosition = reference.InverseTransformPoint( transform.position );
		
		homeQuaternion = Quaternion.Inverse(reference.rotation) * transform.rotation;
	}
	
	
	/// <summary>
	/// The offset is a world-space difference and is not rotated into reference space. For example,
	/// with home at world (1,0,0) and the object at (1,2,0), the result is (0,2,0).
	/// </summary>
	public Vector3 GetReferencedPosition()
	{
		if( reference == null ) return Vector3.zero;
		
		Vector3 thisPoint = transform.position;
		
		Vector3 referencePoint = reference.TransformPoint( homePosition );
		
		Vector3 diff = thisPoint - referencePoint;
		
		return diff;
	}
	
	public Quaternion GetReferencedRotation()
	{
		// Identity when the object is at its home rotation under the current reference rotation.
		Quaternion temp = Quaternion.Inverse( reference.rotation * homeQuaternion ) * transform.rotation;
		
		return temp;
	}
	
	
	public void SetPosition_Global( Vector3 pos )
	{
		transform.position = pos;
		
		lastSetPosition = GetReferencedPosition();
	}
	
	public void MovePosition_Global( Vector3 moveBy )
	{
		transform.position += moveBy;
		
		lastSetPosition = GetReferencedPosition();
	}
	
	public void SetPosition_Referenced( Vector3 pos )
	{
		transform.position = reference.TransformPoint( homePosition ) + pos;
		
		lastSetPosition = GetReferencedPosition();
	}
	
	
	public void SetRotation_Global( Quaternion rot )
	{
		transform.rotation = rot;
		
		lastSetRotation = GetReferencedRotation();
	}
	
	public void SetRotation_Referenced( Quaternion rot )
	{
		transform.rotation = reference.rotation * homeQuaternion * rot;
		
		lastSetRotation = GetReferencedRotation();
	}
	

	/// <summary>
	/// Restores the last offsets, so the object keeps its place relative to the reference after the
	/// reference moves.
	/// </summary>
	public void ReferenceHasMoved()
	{
		SetPosition_Referenced( lastSetPosition );
		SetRotation_Referenced( lastSetRotation );
	}
	
	
	public void MoveMeTo( Vector3 position, float duration, bool isGlobal )
	{
		Vector3 endPos = position;
		
		if( isGlobal )
		{
			// A world target is turned into an offset from the home point; otherwise the position
			// is already taken as an offset.
			endPos = GlobalToReference( position );
		}	
		
		this.StartCoroutine( this.KillPreviousMovement( endPos, duration ) );
	}
	
	

	public void MoveMeHome( float duration )
	{
		// An offset of zero is the home position.
		this.StartCoroutine( this.KillPreviousMovement( Vector3.zero, duration ) );
	}
	


	
	
	private Vector3 GlobalToReference( Vector3 vec )
	{	
		Vector3 referencePoint = reference.TransformPoint( homePosition );
		
		Vector3 diff = vec - referencePoint;
		
		return diff;
	}
	

	private void Awake()
	{
		_reference = this.transform.parent;
		SetCurrentAsHome();
	
		lastSetPosition = GetReferencedPosition();
		lastSetRotation = GetReferencedRotation();
	}


	/// <summary>
	/// Sets killMovement so that a running loop stops on its next frame, waits until that loop
	/// clears isMoving, and then starts the new move.
	/// </summary>
	private IEnumerator KillPreviousMovement( Vector3 position, float duration )
	{
		if( isMoving )
		{
			killMovement = true;
		}

		while( isMoving )
			yield return null;

		this.StartCoroutine( this.MoveMeToLoop( position, duration ) );
	}


	/// <summary>
	/// When duration is 0 or less, the loop is skipped and the object jumps straight to
	/// finalPosition.
	/// </summary>
	private IEnumerator MoveMeToLoop( Vector3 finalPosition, float duration )
	{
		killMovement = false;
		isMoving = true;
		
		float passedTime = 0;
		
		AnimationCurve ac = AnimationCurve.EaseInOut( 0.0f, 0.0f, 1.0f, 1.0f );
		
		Vector3 initialPosition = GetReferencedPosition();
		
		while( passedTime < duration )
		{
			yield return null;
			
			passedTime += Time.deltaTime;
			
			//kill the movement if someone calls the function a second time
			if( killMovement )
			{
				// A cancelled move leaves the object where it was and does not set the final
				// position.
				isMoving = false;
				killMovement = false;
				yield break;
			}
			
			// Eased progress: halfway through the time, passedTime 0.5 of duration 1, gives 0.5 on
			// this symmetric curve.
			float t = ac.Evaluate( passedTime / duration );
			
			Vector3 currentPos = Vector3.Lerp( initialPosition, finalPosition, t );
			
			SetPosition_Referenced( currentPos );
		}
		
		// Sets the exact end offset, because the last frame's t may stop short of 1.
		SetPosition_Referenced( finalPosition );
		
		isMoving = false;
	}
	

	
	
	
}
