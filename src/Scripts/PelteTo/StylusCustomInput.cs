using UnityEngine;
using System.Collections.Generic;


public class StylusCustomInput : MonoBehaviour
{
	public UICamera myCamera;

	GameObject mTooltip;
	GameObject mHover;
	int primaryTouchID = 10;
	int secondaryTouchID = 11;
	int tertiaryTouchID = 12;
	int screenTapID = 13;
	Transform displayRoot;

	// Stored previous values.
	Vector3 prevStylusPosition = Vector3.zero;
	Quaternion prevStylusRotation = Quaternion.identity;

	// Object that should be selected
	GameObject mSel;
	// Stylus buttons being used as touches.
	UICamera.MouseOrTouch [] stylusButtons = new UICamera.MouseOrTouch[4];
	bool[] buttonStatePrevious = new bool[4];
	bool[] buttonStateCurrent = new bool[4];
	float mTooltipTime = 0;
	float timePressed = 0f;
	float timeReleased = 0f;
	float mNextRaycast = 0f;
	bool pressOnGUI;

	RaycastHit mEmpty = new RaycastHit();

	Vector2 lastScreenIntersect = Vector2.zero;

	void Awake ()
	{
		// Set connection of the cached input buttons to the cached on demand in-game buttons
		stylusButtons [0] = UICamera.GetTouch (primaryTouchID);
		stylusButtons [1] = UICamera.GetTouch (secondaryTouchID);
		stylusButtons [2] = UICamera.GetTouch (tertiaryTouchID);
		stylusButtons [3] = UICamera.GetTouch (screenTapID);
		displayRoot = CADisplayPlane.use.transform;
	}

	void OnEnable ()
	{
		if (myCamera == null) {
			myCamera = PelteTo.FocusCamera.use.gameObject.GetComponent<UICamera> ();
		}  
		if (displayRoot == null) {
			displayRoot = CADisplayPlane.use.transform;
		}
		UICamera.onCustomInput += OnCustomInput;
		myCamera.useMouse = false;

		CAButtonType.RegisterPrimaryButtonID (primaryTouchID);
		CAButtonType.RegisterSecondaryButtonID (secondaryTouchID);
		CAButtonType.RegisterTertiaryButtonID (tertiaryTouchID);
		CAButtonType.RegisterPrimaryButtonID (screenTapID);
	}

	void OnDisable ()
	{
		UICamera.onCustomInput -= OnCustomInput;
		myCamera.useMouse = true;
		CAButtonType.UnregisterPrimaryButtonID (primaryTouchID);
		CAButtonType.UnregisterSecondaryButtonID (secondaryTouchID);
		CAButtonType.UnregisterTertiaryButtonID (tertiaryTouchID);
	}

	void OnCustomInput ()
	{
		ProcessStylus ();
		
		if (mHover != null && UICamera.showTooltips && mTooltipTime != 0f && mTooltipTime < RealTime.time) {
			mTooltip = mHover;
			ShowTooltip (true);
		}
	}

	void ProcessStylus ()
	{
		if (mNextRaycast < RealTime.time) {
			mNextRaycast = RealTime.time + 0.02f;
			if (!StylusRaycast (out UICamera.lastHit)) {
				zSpaceStylus.use.lastHit = mEmpty;
				UICamera.hoveredObject = UICamera.fallThrough;
			} else {
				zSpaceStylus.use.lastHit = UICamera.lastHit;
			}

			if (UICamera.hoveredObject == null) {
				UICamera.hoveredObject = UICamera.genericEventHandler;
			}
			for (int i = 0; i < 4; i++) {
				stylusButtons [i].current = UICamera.hoveredObject;
			}
		}

		// Update the position of the stylus
		UICamera.lastTouchPosition = StylusDisplayPlanePick ();	
		bool posChanged = false;
		// Update the stylusButtons current position, delta and press value.
		// Stylus doesn't support multiple touches or use the mouse
		bool currentStateChanged = stylusButtons [0].last != stylusButtons [0].current;
		if (currentStateChanged) {
			UICamera.currentScheme = UICamera.ControlScheme.Mouse;
		}
		stylusButtons[0].delta = UICamera.lastTouchPosition - stylusButtons[0].pos;
		stylusButtons[0].pos = UICamera.lastTouchPosition;
		if (stylusButtons[0].delta.sqrMagnitude > 0.001f)
			posChanged = true;
		for (int i =1 ; i < 4; ++i)
		{
			stylusButtons[i].pos = stylusButtons[0].pos;
			stylusButtons[i].delta  = stylusButtons[0].delta;		}
		bool isAnyStylusButtonPressed = false;
		for (int i =0 ; i < 4; ++i)
		{
			if (zSpaceStylus.use.GetButton(i)){
				isAnyStylusButtonPressed = true;
				UICamera.currentScheme = UICamera.ControlScheme.Mouse;
				break;
			}
		}
		// Test if stylus position has changed.
		if((zSpaceStylus.use.transform.position != prevStylusPosition)||(zSpaceStylus.use.transform.rotation != prevStylusRotation))
		{
			posChanged = true;  
		}
		// Stop tooltip when stylus down on some button
		if (isAnyStylusButtonPressed){
			mTooltipTime = 0f; 
		}// then if hover when stylus position Changed...
		else if(posChanged && (mHover != stylusButtons[0].current)){
			// Stop tooltip when Stylus is moved
			if (mTooltipTime != 0f) {

				if (myCamera != null) {
					mTooltipTime = Time.realtimeSinceStartup + myCamera.tooltipDelay;
				}
			} 
			// Stop tooltip when Stylus is moved to hover on something other than mHover
			else if (mTooltip != null && myCamera != null) {
				ShowTooltip (false); 
			}

		}
		
		// if Stylus up and hover changed. time out the tooltip.
		if (!isAnyStylusButtonPressed && mHover != null && mHover != stylusButtons [0].current) {
			UICamera.currentScheme = UICamera.ControlScheme.Mouse;

			if (mTooltip != null && myCamera != null) {
				ShowTooltip (false);
			}
			Highlight (mHover, false);
			mHover = null;
		}
		
		
		// when stylus buttons pressed
		for (int i = 0; i < 4; ++i){
			buttonStatePrevious[i] = buttonStateCurrent[i];
			if (i == 3){
				buttonStateCurrent[i] = zSpaceStylus.use.GetScreenTap();
			}else{
				buttonStateCurrent[i] = zSpaceStylus.use.GetButton(i);
			}
			bool pressed = false;
			if (buttonStateCurrent[i] == true && buttonStatePrevious[i] == false){
				pressed = true;
			}
			bool unpressed = false;
			if (buttonStateCurrent[i] == false && buttonStatePrevious[i] == true){
				unpressed = true;
			}
			
			// Update the current touch
			UICamera.currentTouch = stylusButtons[i];
			UICamera.currentTouchID = primaryTouchID+i;

			// Weird code about if touch pressed on button with a layer as UI or not
			pressOnGUI = false;
			if (pressed)
			{
				UICamera.currentTouch.pressedCam = UICamera.currentCamera;
			}
			else if (UICamera.currentTouch.pressed != null)
			{
				UICamera.currentCamera = UICamera.currentTouch.pressedCam;
			}
			if (UICamera.currentTouch.current != null )
			{
				if(UICamera.currentTouch.current.layer == LayerMask.NameToLayer("GUI"))
				{
					pressOnGUI =  true;
				}
			}
			if (UICamera.currentTouch.pressed != null)
			{
				if(UICamera.currentTouch.pressed.layer == LayerMask.NameToLayer("GUI"))
				{
					pressOnGUI =  true;
				}
			}		
			if (UICamera.currentTouch.dragged != null)
			{
				if(UICamera.currentTouch.dragged.layer == LayerMask.NameToLayer("GUI"))
				{
					pressOnGUI =  true;
				}
			}
			// End of UI overlay is custom bug fix
			if (!PelteTo.VRController.use.zCore.IsMouseEmulationEnabled()){
				if(pressOnGUI)
					ProcessTouch(pressed, unpressed);  // if on UI use the overlay camera.
				else
					myCamera.ProcessTouch(pressed, unpressed); // if not use the main camera.
			}
		}
		
		
		// Clear the touch
		UICamera.currentTouch = null;
		
		// Assign the tooltip.

		if (!isAnyStylusButtonPressed && mHover != stylusButtons [0].current) {
			if (myCamera != null)
				mTooltipTime = Time.realtimeSinceStartup + myCamera.tooltipDelay;
			mHover = stylusButtons [0].current;
			Highlight (mHover, true);
		}
	}	
	public void ProcessTouch (bool pressed, bool unpressed)
	{
		bool isMouse = UICamera.currentScheme == UICamera.ControlScheme.Mouse;
		float drag = isMouse ? myCamera.mouseDragThreshold : myCamera.touchDragThreshold;
		float click = isMouse ? myCamera.mouseClickThreshold : myCamera.touchClickThreshold;

		drag *= drag;
		click *= click;

		// Stylus detected as touch. Process both the press and the release as movement happens with the pen
		if (pressed) {
			// want to know actual Wall Time to determine the hold time between mouse down & mouse up
			timePressed = Time.time;

			UICamera.currentTouch.pressStarted = true;

			// if there is any tooltip previously activated
			if (mTooltip != null) {
				ShowTooltip (false);
			}

			// onPress event is for pressing the object.
			
			if (UICamera.onPress != null)if( UICamera.currentTouch.pressed )	
				UICamera.onPress(UICamera.currentTouch.pressed, false);
			UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", false);

			UICamera.currentTouch.pressed = UICamera.currentTouch.current;
			UICamera.currentTouch.dragged = UICamera.currentTouch.current;
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			UICamera.currentTouch.totalDelta = Vector2.zero;
			UICamera.currentTouch.dragStarted = false;
			
			if (UICamera.onPress != null)if( UICamera.currentTouch.pressed )	
				UICamera.onPress(UICamera.currentTouch.pressed, true);
			UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", true);
			// On left mouse click make sure that the selection also changes (so that elements that rely on selection also behave properly)
			if (UICamera.currentTouch.pressed != UICamera.selectedObject) {
				// Clean mTooltip if we press a new object
				if (mTooltip != null) {
					ShowTooltip (false);
				}
				UICamera.currentScheme = UICamera.ControlScheme.Touch;
				UICamera.selectedObject = UICamera.currentTouch.pressed;
			}
		} else if (UICamera.currentTouch.pressed != null) {
			// Stylus delta magnitudes are zero, BUT still not the same object
			// if press still being held and the raycast result in other object, hence current() != UICamera, it means we are dragging it now. 			
			if (UICamera.currentTouch.delta.sqrMagnitude != 0f || UICamera.currentTouch.current != UICamera.currentTouch.last) {
				// Keep track of the total movement
				UICamera.currentTouch.totalDelta += UICamera.currentTouch.delta;
				float mag = UICamera.currentTouch.totalDelta.sqrMagnitude;
				// Mark this touch as being dragged
				bool justStarted = false;
				if (!UICamera.currentTouch.dragStarted && UICamera.currentTouch.last != UICamera.currentTouch.current) {
					UICamera.currentTouch.dragStarted = true;
					UICamera.currentTouch.delta = UICamera.currentTouch.totalDelta;
					UICamera.isDragging = true;

					// These events will be notified on the GO that was originally pressed
					if (UICamera.onDragStart  != null) 
						UICamera.onDragStart(UICamera.currentTouch.dragged);
					UICamera.Notify(UICamera.currentTouch.dragged, "OnDragStart", null);
					if (UICamera.onDragOver != null) 
						UICamera.onDragOver(UICamera.currentTouch.last, UICamera.currentTouch.dragged);
					UICamera.Notify(UICamera.currentTouch.last, "OnDragOver", UICamera.currentTouch.dragged);
					UICamera.isDragging = false;
				} else if (!UICamera.currentTouch.dragStarted &&  drag < mag) {
					justStarted = true;
					UICamera.currentTouch.dragStarted = true;
					UICamera.currentTouch.delta = UICamera.currentTouch.totalDelta;
				}
				

				// If we're dragging the mouse, we should not display any tooltips
				// This is just a continuation for this flow
				if (UICamera.currentTouch.dragStarted) {
					if (mTooltip != null) {
						ShowTooltip (false);
					}
						// Extra onDrag event, which can be treated differently from BtnOnDrag
					UICamera.isDragging = true;
					bool useClick = UICamera.currentTouch.clickNotification == UICamera.ClickNotification.None;
	
					if (justStarted) {
						if (UICamera.onDragStart != null) UICamera.onDragStart(UICamera.currentTouch.dragged);
						UICamera.Notify(UICamera.currentTouch.dragged, "OnDragStart", null);
						if (UICamera.onDragOver != null) UICamera.onDragOver(UICamera.currentTouch.last, UICamera.currentTouch.dragged);
						UICamera.Notify(UICamera.currentTouch.current, "OnDragOver", UICamera.currentTouch.dragged);
					} else if (UICamera.currentTouch.last != UICamera.currentTouch.current) {	
						// New object hovered on.

						if (UICamera.onDragOut != null) UICamera.onDragOut(UICamera.currentTouch.last, UICamera.currentTouch.dragged);
						UICamera.Notify(UICamera.currentTouch.last, "OnDragOut", UICamera.currentTouch.dragged);
						if (UICamera.onDragOver != null) UICamera.onDragOver(UICamera.currentTouch.last, UICamera.currentTouch.dragged);
						UICamera.Notify(UICamera.currentTouch.current, "OnDragOver", UICamera.currentTouch.dragged);
					}

					if (UICamera.onDrag != null) 
						UICamera.onDrag(UICamera.currentTouch.dragged, UICamera.currentTouch.delta);
					UICamera.Notify(UICamera.currentTouch.dragged, "OnDrag", UICamera.currentTouch.delta);
					UICamera.currentTouch.last = UICamera.currentTouch.current;
					UICamera.isDragging = false;

					if (useClick) {
						// If we responded to something, don't respond to any possible future click events
						UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
					} else if (UICamera.currentTouch.clickNotification == UICamera.ClickNotification.BasedOnDelta && click < mag) {
						// If the drag struck out away from the initial press object and
						UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
					}
				}
			}
		}
		
		// This is the unpressed mouse keys, indicate that there is no more holding down, meaning not pressed or touched
		if (unpressed) {
			// want to know actual Wall Time from mouse down to mouse up
			// this works for Mouse or other Touches,
				
			timeReleased = Time.time;
			float long_press_check = timeReleased - timePressed;
			
			UICamera.currentTouch.pressStarted = false;

			// if unpressed and mTooltip already Clicked, then close mTooltip
			if (mTooltip != null) {
				ShowTooltip (false);
			}

			if (UICamera.currentTouch.pressed != null) {
				if (UICamera.currentTouch.dragStarted) {
					// "OnDragOut": when unpressed and drag just begin
					// which in fact replace the mouse up event
					if (UICamera.onDragOut != null) UICamera.onDragOut(UICamera.currentTouch.last, UICamera.currentTouch.dragged);
					UICamera.Notify(UICamera.currentTouch.last, "OnDragOut", UICamera.currentTouch.dragged);

					if (UICamera.onDragEnd != null) UICamera.onDragEnd(UICamera.currentTouch.dragged);
					UICamera.Notify(UICamera.currentTouch.dragged, "OnDragEnd", null);
				}
				
				if (UICamera.onPress != null) UICamera.onPress(UICamera.currentTouch.pressed, false);
				UICamera.Notify(UICamera.currentTouch.pressed, "OnPress", false);					
				if (isMouse) {
					if (UICamera.onHover != null) UICamera.onHover(UICamera.currentTouch.current, true);
					UICamera.Notify(UICamera.currentTouch.current, "OnHover", true);
				}
				mHover = UICamera.currentTouch.current;
				
				// Click event
				// "OnClick": Click can only happen if the object was pressed and still remains within the drag threshold:
				if (UICamera.currentTouch.dragged == UICamera.currentTouch.current
				    || (UICamera.currentScheme != UICamera.ControlScheme.Controller && long_press_check < 0.5f)) {
					// Select Controller click: this happens after OnPress if applicable
					if (UICamera.currentTouch.pressed != UICamera.selectedObject) {
						UICamera.selectedObject = null;
						UICamera.selectedObject = UICamera.currentTouch.pressed;
						if (UICamera.onSelect != null) UICamera.onSelect(UICamera.currentTouch.pressed, true);
						UICamera.Notify(UICamera.currentTouch.pressed, "OnSelect", true);
					} else {
						UICamera.selectedObject = null;
						UICamera.selectedObject = UICamera.currentTouch.pressed;
					}
						
					
					float time = RealTime.time;

					if (UICamera.onClick != null) UICamera.onClick(UICamera.currentTouch.pressed);
					UICamera.Notify(UICamera.currentTouch.pressed, "OnClick", null);

					if (UICamera.currentTouch.clickTime + 0.35f > time) {				
						if (UICamera.onDoubleClick != null) UICamera.onDoubleClick(UICamera.currentTouch.pressed);
						UICamera.Notify(UICamera.currentTouch.pressed, "OnDoubleClick", null);
					}
					UICamera.currentTouch.clickTime = time; // complete the click action
				} else if (UICamera.currentTouch.dragStarted) {
					// drop an object only if dragging
					if (UICamera.onDrop != null) UICamera.onDrop(UICamera.currentTouch.current, UICamera.currentTouch.dragged);
					UICamera.Notify(UICamera.currentTouch.current, "OnDrop", UICamera.currentTouch.dragged);
				}	
			}
			
			UICamera.currentTouch.dragStarted = false;
			UICamera.currentTouch.pressed = null;
			UICamera.currentTouch.dragged = null;
		}
	}

	bool StylusRaycast (out RaycastHit hit)
	{
		for (int i = 0; i < UICamera.list.size; ++i) {
			UICamera cam = UICamera.list [i];

			if (!cam.enabled || !NGUITools.GetActive (cam.gameObject))
				continue;
			UICamera.currentCamera = cam.cachedCamera;

			// Custom Main Focus Camera
			// this should be the tracker location.
			Ray stylusRayNotScaled = zSpaceStylus.use.stylusRay;
			Debug.DrawRay (stylusRayNotScaled.origin, stylusRayNotScaled.direction);
			int mask = UICamera.currentCamera.cullingMask & ((int)cam.eventReceiverMask);
			float dist = (cam.rangeDistance > 0f) ? cam.rangeDistance : UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;
			dist = float.PositiveInfinity;
			 
			if (Physics.Raycast (stylusRayNotScaled, out hit, dist, mask)) {
				UICamera.hoveredObject = hit.collider.gameObject;
				
				return true;
			}
		}
		hit = mEmpty;
		return false;
	}

	bool IsVisible (ref RaycastHit hit)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel> (hit.collider.gameObject);
		if (panel == null || panel.IsVisible (hit.point)) {
			return true;
		}
		return false;
	}

	List<Highlighted> mHighlighted = new List<Highlighted>();

	class Highlighted
	{
		public GameObject go;
		public int counter;
	}

	void Highlight (GameObject go, bool highlighted)
	{
		if (go != null) {
			// First look to see if it's on the list
			for (int i = mHighlighted.Count; i > 0; ) {
				Highlighted hl = mHighlighted [--i];
				
				if (hl == null || hl.go == null) {
					mHighlighted.RemoveAt (i);
				} else if (hl.go == go) {
					if (highlighted) {
						hl.counter++;
					} else if (--hl.counter < 1) {
						mHighlighted.Remove (hl);
						UICamera.Notify (go, "OnHover", false);
					}
					return;
				}
			}
			if (highlighted) {
				Highlighted hl = new Highlighted();
				hl.go = go;
				hl.counter = 1;
				mHighlighted.Add(hl);
				UICamera.Notify(go, "OnHover", true);
			}
		}
	}



	Vector2 StylusDisplayPlanePick ()
	{
		zSpace.Core.ZCore.Pose zCoreTrackerPrimaryPose = PelteTo.VRController.use.zCore.GetTargetPose (zSpace.Core.ZCore.TargetType.Primary, zSpace.Core.ZCore.CoordinateSpace.Tracker);			
		zSpace.Core.ZCore.DisplayIntersectionInfo diinfo = PelteTo.VRController.use.zCore.IntersectDisplay (zCoreTrackerPrimaryPose);
		Vector2 screenIntersect = lastScreenIntersect;
		if (diinfo.Hit) {
			screenIntersect = new Vector2 ((float)diinfo.X, (float)(Screen.height - diinfo.Y));		
			lastScreenIntersect = screenIntersect;
		}
		return (screenIntersect);
	}

	public void ShowTooltip (bool val)
	{
		mTooltipTime = 0f;
		UICamera.Notify (mTooltip, "OnTooltip", val);
		if (!val) {
			mTooltip = null;
		}
	}

}
