using UnityEngine;

//This is FocusCameraTool .cs
public class FocusCamera_ZoomController : FocusCamera_Base {
	private float desiredDistance = 0f;
	private bool isRolling = false;
	private float rollSpeed = 10f;
	private float minError = 0f;
	private float rollSensitivity = 1f;

	#region Initialization
	public override void Start () {
		base.Start ();
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickZoomIn");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickZoomOut");
		PelteTo.GenericEventHandler.use.OnAnyScroll += OnScroll;
		
		// set the zoom roll speed to be in the scale of the scene.
		// alternatively, we could make it be an option, if want to roll faster.
		float rng = PelteTo.FocusCamera.use.distanceConstraint.y - PelteTo.FocusCamera.use.distanceConstraint.x;
		rollSensitivity = rng * 0.1f;
		minError = rng * 0.0001f; 
	}
	#endregion
	
	
	private void ClickZoomIn() {
		BumpZoom(rollSensitivity);
	}
	
	private void ClickZoomOut() {
		BumpZoom(-rollSensitivity);
	}
	
	private void OnScroll(float delta) {
		// don't scroll when we are over this layer ... that would make our GUI click into pencils.
		if (UICamera.lastHit.transform != null && UICamera.lastHit.transform.gameObject.layer == guiLayer) { return; }
		float bump = delta*rollSensitivity;
		BumpZoom(bump);
	}
	
	private void BumpZoom(float bump){
		if (isRolling == true) {
			float d = desiredDistance - bump;
			desiredDistance = Mathf.Clamp(d, PelteTo.FocusCamera.use.distanceConstraint.x, PelteTo.FocusCamera.use.distanceConstraint.y);
		} else {
			float cd = PelteTo.FocusCamera.use.distance;
			float d = cd - bump;
			desiredDistance = Mathf.Clamp(d, PelteTo.FocusCamera.use.distanceConstraint.x, PelteTo.FocusCamera.use.distanceConstraint.y);
			isRolling = true;
		}
	}
	
	void Update(){
		if (isRolling == false) { return; }
		float d = Mathf.Lerp (PelteTo.FocusCamera.use.distance, desiredDistance, Time.deltaTime * rollSpeed);
		d = Mathf.Clamp(d, PelteTo.FocusCamera.use.distanceConstraint.x, PelteTo.FocusCamera.use.distanceConstraint.y);
		float e = Mathf.Abs(desiredDistance - d);
		if (e < minError) {
			d = desiredDistance;
			isRolling = false;
		}
		PelteTo.FocusCamera.use.SetDistance(d, true);
	}
}
