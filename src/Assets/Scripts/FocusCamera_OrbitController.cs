/*
 * Orbits the focus camera by drag: horizontal drag yaws around world up, vertical drag pitches
 * around the camera's right axis, and the result is written back as the focus rotation.
 */
using UnityEngine;

public class FocusCamera_OrbitController : FocusCamera_Base {
	public float sensitivity = 0.1f;
	
	#region Initialization
	public override void Start () {
		base.Start ();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "OrbitToggled");
	}
	#endregion
	
	#region Event Handling
	private void OrbitToggled(Notification n) {
		toolIsEnabled = (bool)n.data;
	}	
	#endregion
	
	public override void OnDrag(GameObject go, Vector2 delta){
		if (!doDrag) { return; }
		delta *= sensitivity;
		
		transform.position = PelteTo.FocusCamera.use.focusPoint;
		transform.rotation = PelteTo.FocusCamera.use.focusRotation;
		transform.Rotate(new Vector3(0f,1f,0f), delta.x, Space.World);
		// Right is read after the yaw, so the pitch uses the yawed axis.
		Vector3 right = transform.right;
		transform.Rotate(right, -delta.y, Space.World);
		PelteTo.FocusCamera.use.focusRotation = transform.rotation;
	}
}
