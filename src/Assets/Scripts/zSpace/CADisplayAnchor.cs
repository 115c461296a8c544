/*
 * Pins this object to an edge or corner of the display plane, copying the plane's rotation and
 * mapping the chosen pivot to a point in its local space. It repositions on Start, every Update,
 * on the plane's update event and on screen resize, and it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CADisplayAnchor : MonoBehaviour {

	public UIWidget.Pivot myAnchorPivot;
	private UIWidget.Pivot _lastAnchorPivot;
	private Transform displayT;
	private Vector3 screenPos = Vector3.zero;
	private Vector3 _lastScreenScale = Vector3.zero;
	
	void Start () {
		// Requires CADisplayPlane.use, which the plane sets in its Awake.
		displayT = CADisplayPlane.use.transform;
		SetPositionAndOri();
		
		CADisplayPlane.DisplayPlaneUpdateEvent += SetPositionAndOri;
		UICamera.onScreenResize += SetPositionAndOri;
	}
	
	/// <summary>
	/// Unsubscribes from both static events so they keep no reference to a destroyed object.
	/// </summary>
	void OnDestroy() {
		CADisplayPlane.DisplayPlaneUpdateEvent -= SetPositionAndOri;
		UICamera.onScreenResize -= SetPositionAndOri;
	}
	
	// Update is called once per frame
	void Update () {
		SetPositionAndOri();
	}
	
	void SetPositionAndOri() {
		// Center and any unlisted pivot stay at the plane origin; the ±0.5 offsets reach the edges
		// because TransformPoint applies the plane's scale, e.g. Right with x scale 40 lands 20
		// units from center.
		screenPos = Vector3.zero;
		if(myAnchorPivot == UIWidget.Pivot.Bottom) {
			screenPos = new Vector3(0,-0.5f,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.Top) {
			screenPos = new Vector3(0,0.5f,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.Left) {
			screenPos = new Vector3(-0.5f,0,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.Right) {
			screenPos = new Vector3(0.5f,0,0);
		} 
		else if(myAnchorPivot == UIWidget.Pivot.BottomLeft) {
			screenPos = new Vector3(-0.5f,-0.5f,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.BottomRight) {
			screenPos = new Vector3(0.5f,-0.5f,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.TopLeft) {
			screenPos = new Vector3(-0.5f,0.5f,0);
		}
		else if(myAnchorPivot == UIWidget.Pivot.TopRight) {
			screenPos = new Vector3(0.5f,0.5f,0);
		}
		
		
		if(displayT != null) {
			transform.rotation = displayT.rotation;
			
			transform.position = displayT.TransformPoint(screenPos);
			
			
			_lastAnchorPivot = myAnchorPivot;
			_lastScreenScale = displayT.localScale;
		}
	}
}
