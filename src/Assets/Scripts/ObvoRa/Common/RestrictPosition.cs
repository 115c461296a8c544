/*
 * Each frame, pins every enabled local axis of this transform to its fixed value, undoing any
 * movement along that axis.
 */
using UnityEngine;

public class RestrictPosition : MonoBehaviour 
{
	public bool RestrictX = false;
	public bool RestrictY = false;
	public bool RestrictZ = false;
	public float XPos = 0;
	public float YPos = 0;
	public float ZPos = 0;
	
	private Vector3 currentPos;
	
	void Update()
	{
		if(RestrictX) 
		{
			// Writes only when the value differs; for example, RestrictX with XPos 0 turns local
			// (3,1,2) into (0,1,2).
			if(transform.localPosition.x != XPos) 
			{
				currentPos = transform.localPosition;
				currentPos.x = XPos;
				transform.localPosition = currentPos;
			}
		}
		
		if(RestrictY) 
		{
			if(transform.localPosition.y != YPos) 
			{
				currentPos = transform.localPosition;
				currentPos.y = YPos;
				transform.localPosition = currentPos;
			}
		}
		
		if(RestrictZ) 
		{
			if(transform.localPosition.z != ZPos) 
			{
				currentPos = transform.localPosition;
				currentPos.z = ZPos;
				transform.localPosition = currentPos;
			}
		}
	}
}
