using UnityEngine;

//This is FocusCamera Tool .cs
public class FocusCamera_PanController : FocusCamera_Base {
	public float moveSpeed;

	private Vector3 localPlanePos;
	
	private Vector3 startPos, endPos;
	private iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;
	
	#region Initialization
	public override void Start () {
		base.Start();
		
		NotificationCenter.DefaultCenter().AddObserver(this, "PanToggled");

		moveSpeed = PelteTo.FocusCamera.use.range * 0.1f;
	}
	#endregion
	
	#region Event Handling
	private void PanToggled(Notification n) {
		toolIsEnabled = (bool)n.data;
	}

	public override void OnPressDown(){
		// when we press put, we mark to drag on the plane we pressed on to start the drag on
		Vector3 cpos = PelteTo.FocusCamera.use.focusPoint;
		cpos = UICamera.lastHit.point;
		localPlanePos = PelteTo.FocusCamera.use.transform.InverseTransformPoint(cpos);
	}
	
	private void OnClick(GameObject go){
		// drag to move the focus location with constant speed when we are the selected tool, and not while over GUI
		if (UICamera.lastHit.transform == null) { return; }
		
		// Don't drag the focus point when we are over this layer ... that would make our GUI click into pencils.
		if (transform.gameObject.layer == guiLayer) { return; }
		
		// only allow our tool to be used when we are the selected tool, and not while over GUI
		// when isn't selected, must use alternateButton as a drag select button
		if (CAButtonType.IsPrimary(UICamera.currentTouchID)) { return; }
		
		// this is our endpoint
		Vector3 cpos = PelteTo.FocusCamera.use.focusPoint;
		Vector3 pos = UICamera.lastHit.point;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", cpos, "to", pos, "speed", moveSpeed, "easetype", easeType, "onupdate", "TweeenUpdate"));
	}
	
	private void TweeenUpdate(Vector3 val){
		PelteTo.FocusCamera.use.focusPoint = val; 
	}
	
	public override void OnDrag(GameObject go, Vector2 delta){
		// digital drag  .. we get one drag event with the cumulative delta of ALL input since the last drag event was sent
		// since there is no "drag end" event .. we only process on "drag" .. nothing happens if there was no new cumulative input
		// to determine the current focus location
		if (!doDrag) { return; }

		// we project a digital input plane to use as the plane to project the input onto
		// the plane is parallel to the view plane, and passes through the place we pressed on.
		// we also project a "line" in the view, and find where we intersect.		
		Plane inputPlane = new Plane(PelteTo.FocusCamera.use.transform.forward, 
		PelteTo.FocusCamera.use.transform.TransformPoint(localPlanePos));
		
		Ray r1 = PelteTo.FocusCamera.use.focusCamera.ScreenPointToRay(Vector3.zero);
		Ray r2 = PelteTo.FocusCamera.use.focusCamera.ScreenPointToRay(delta);
		float dist1 = 0f;
		inputPlane.Raycast (r1, out dist1);
		float dist2 = 0f;
		inputPlane.Raycast (r2, out dist2);
		
		Vector3 d = r2.GetPoint(dist2) - r1.GetPoint(dist1);
		
		Vector3 cpos = PelteTo.FocusCamera.use.focusPoint;
		// assume that orbit will make us look a the object we pressed down on
		PelteTo.FocusCamera.use.focusPoint = cpos - d; 
	} 
	#endregion
}
