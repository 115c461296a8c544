using UnityEngine;

//This is base class for FocusCamera Tools .cs
public class FocusCamera_Base : MonoBehaviour {
	public CAButtonType.ButtonType alternateButton;
	
	protected bool doDrag;
	protected bool toolIsEnabled = false;
	protected int guiLayer;

	#region Initialization
	public virtual void Start () {
		guiLayer = LayerMask.NameToLayer("GUI");
		UIEventListener.Get (PelteTo.GenericEventHandler.use.gameObject).onPress += OnPress;
		UIEventListener.Get (PelteTo.GenericEventHandler.use.gameObject).onDrag += OnDrag;
	}
	#endregion
	
	private void OnPress(GameObject go, bool isPress){
		doDrag = false;
		if (!isPress) {
			return;
		}
		
		// don't doDrag when we are over this layer ... that would make our GUI click into pencils.
		if (UICamera.lastHit.transform != null && UICamera.lastHit.transform.gameObject.layer == guiLayer) { return; }
		
		// only allow our tool to be used when we are the selected tool, and not while over GUI
		// when isn't selected, must use alternateButton as a drag select button
		if (CAButtonType.IsButtonType(alternateButton, UICamera.currentTouchID)) {
			doDrag = true;
		} else if (toolIsEnabled == true && CAButtonType.IsPrimary(UICamera.currentTouchID)) {
			doDrag = true;
		}
		if (doDrag) {
			OnPressDown ();
		}
	}
	
	public virtual void OnPressDown(){

	}

	public virtual void OnDrag(GameObject go, Vector2 delta){
	
	}
}
