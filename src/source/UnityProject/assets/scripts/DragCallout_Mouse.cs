/*
 * Lets the mouse drag a callout's label across a plane facing the camera and push it toward or
 * away from the camera with the scroll wheel. A press on the background sets the plane through the
 * hit point, records the grab offset and snapshots the callout for undo. Drags move the label and
 * turn it to match the camera. Release registers the undo only if the drag was long enough.
 */
using UnityEngine;
using PelteTo;

public class DragCallout_Mouse : Callout_ApplyParameter 
{
	public GameObject myBackground;
	Vector3 offset;
	Plane dragPlane;
	bool mouseDrag;
	UIInput myInput;
	float movement;
    Transform parentT;
    float rollScale = 0.1f;
    
    Callout_Undo storedUndo;
	
	void Awake()
	{
		myInput = myBackground.GetComponent<UIInput>();
	}

	protected override void Start () 
	{		
		UIEventListener.Get(myBackground).onPress += DoPress;
		UIEventListener.Get(myBackground).onDrag += OnDrag;
        UIEventListener.Get(myBackground).onScroll += OnScroll;
		
		parentT = transform.parent;
		
		base.Start();
	}
	
	void DoPress( GameObject go, bool isPress)
	{
		if ( go == myBackground )
		{
			PressOnBackground( isPress );
		}
	}
    
    void OnScroll( GameObject go, float delta )
    {        
       // Points from the hit point toward the camera, so a positive scroll delta brings the label
       // closer, scaled by rollScale.
       Vector3 norm = UICamera.currentCamera.transform.position - UICamera.lastHit.point;
       norm.Normalize();
       Vector3 newPos = myCallout.labelPosition_world + norm * delta * rollScale;
       myCallout.labelPosition_world = newPos;
    }
	
	void PressOnBackground( bool isPress )
	{
		int touchID = UICamera.currentTouchID;
		// Only touch IDs -1 and 20 start or end a drag.
		if ( touchID != -1 && touchID != 20 )
		{
			return;
		}
		
		if ( isPress )
		{
			dragPlane = new Plane(UICamera.currentCamera.transform.forward, UICamera.lastHit.point);

            // Keeping the offset stops the label jumping so that its grab point sits under the
            // cursor.
            offset = myCallout.labelPosition_world - PlanePickWithMouse();
			mouseDrag = true;
            movement = 0;            
            // The snapshot is of the parent object, which holds the callout.
            storedUndo = new Callout_Undo( parentT.gameObject );
		}
		else
		{
            // movement sums drag delta magnitudes, so a short press or a click to edit text
            // registers no undo and keeps the input focused.
            if ( movement > 5.0f )
            {
                storedUndo.RegisterUndo();
                Invoke( "UnselectInput", 0.1f );
			}
			mouseDrag = false;
		}		
	}

    void UnselectInput()
    {
        myInput.isSelected = false;
    }
	
	void OnDrag( GameObject go, Vector2 delta)
	{
		if ( mouseDrag == false )
		{
			return; 
		}
				
		if ( go != myBackground )
		{
			return;
		}
		
		movement += delta.magnitude;
		
		myCallout.labelPosition_world = PlanePickWithMouse() + offset;
		
		myCallout.labelRotation_world = UICamera.currentCamera.transform.rotation;
	}

	Vector3 PlanePickWithMouse()
	{
		Ray camRay = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);
		float dist = 0.0f;
		if(dragPlane.Raycast(camRay, out dist))
		{
			return camRay.GetPoint(dist);   
		}
		// If the ray misses the plane, the world origin is returned.
		return Vector3.zero;
	}
}
