/*
 * On click, tweens this object's grandparent back to local origin over half a second with an
 * ease-in-out-back curve, which overshoots slightly.
 */
using UnityEngine;

public class NewSession_BackToRegions : MonoBehaviour
{
	float moveSpeed = 0.5f;
	iTween.EaseType easeType = iTween.EaseType.easeInOutBack;
	
	void OnClick()
	{
		Vector3 targetPos = new Vector3(0,0,0);
		iTween.MoveTo(transform.parent.parent.gameObject, iTween.Hash("position", targetPos, "islocal", true, "time", moveSpeed, "easetype", easeType));
	}
}
