/*
 * Keeps a vertical slider in step with the focus camera's distance and turns slider drags into new
 * distances. The distance is mapped to a fraction of its allowed range, and that fraction is
 * mapped to a y position within the widget height less 24.
 */
using UnityEngine;

public class ZoomSliderGUI : MonoBehaviour {
	public Transform slider;
	 
	private float maxYPos, minYPos, range;

	void Start () {
		UIWidget widget = GetComponent<UIWidget>();
		range = widget.height - 24;
		minYPos = -0.5f * range;
		
		NotificationCenter.DefaultCenter().AddObserver(this, "CameraHasMoved");
		SetSliderPosition();
		
		UIEventListener.Get (slider.gameObject).onDrag += OnSliderDrag;
	}


	private void OnSliderDrag(GameObject go, Vector2 delta){
		//convert delta amount into percent increment and set the focus camera appropriately
		float p = CamPercent() - (delta.y / range);
		PelteTo.FocusCamera.use.SetDistance(CamDistanceFromPercent(p), true);
	}

	private void CameraHasMoved(){
		SetSliderPosition();
	}
	
	
	private void SetSliderPosition(){
		float p = CamPercent();

		// p = 0 puts the slider at the top and p = 1 at minYPos. With height 124, range is 100 and
		// minYPos is -50, so p = 0.25 gives y = 25.
		float y = (1f-p) * range + minYPos;
		slider.localPosition = new Vector3(-9f, y, -1f);
	}
	
	private float CamPercent(){
		float p = (PelteTo.FocusCamera.use.distance - PelteTo.FocusCamera.use.distanceConstraint.x) / PelteTo.FocusCamera.use.range;
		return p;

	}

	private float CamDistanceFromPercent(float p){
		float d = p * PelteTo.FocusCamera.use.range + PelteTo.FocusCamera.use.distanceConstraint.x;
		return d;
	}

}
