/*
 * Keeps the attached widget the size of the screen in pixels, refreshing every frame and on resize
 * events, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CADisplay_FillScreen : MonoBehaviour {
	
	private UIWidget myWidet;
	private Transform displayT;
	private UIWidget.Pivot _lastAnchorPivot;
	private Vector3 screenPos = Vector3.zero;
	private Vector3 _lastScreenScale = Vector3.zero;
	
	/// <summary>
	/// Needs a UIWidget on the same object; OnDestroy removes the resize subscription.
	/// </summary>
	void Awake () {
		myWidet = GetComponent<UIWidget>();
		UICamera.onScreenResize += ScreenSizeChanged;
	}
	
	void OnDestroy() {
		UICamera.onScreenResize -= ScreenSizeChanged;
	}
	
	void ScreenSizeChanged() {
		UpdateSize();
	}
	
	void Update () {
		UpdateSize();
	}
	
	void UpdateSize() {
		myWidet.width = Screen.width;
		myWidet.height = Screen.height;
	}
}
