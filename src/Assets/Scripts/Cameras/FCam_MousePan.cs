/*
 * Pans the focus camera with mouse drags on a plane facing the camera. A press records a reference
 * point in the camera's local space: the anatomy hit point, or the focus point for a background
 * press. Each drag rebuilds the plane through that point, projects two screen positions onto it,
 * and moves the focus point by the opposite of their world-space difference.
 */
using UnityEngine;

public class FCam_MousePan : FCam_MouseBase 
{
   private Vector3 localPlanePos;
      
   /////////////////////////////////////////////////////
   public override void Start()
   {
      base.Start(); 
      NotificationCenter.DefaultCenter().AddObserver (this, "PanToggled");
      
      // Reads the initial enabled state from the Pan radio button; later changes arrive through
      // PanToggled.
      this.toolIsEnabled = UI_RadioButton.GetButtonState ("Pan");
   } 
   
   private void PanToggled(Notification n)
   {
      toolIsEnabled = (bool) n.data; 
   }
   
   ////////////////////////////////////////////////////
   public override void OnPressDown()
   {
      Vector3 worldPoint = PelteTo.FocusCamera.use.focusPoint;

      if (pressOnBG == false)
         worldPoint = UICamera.lastHit.point;
      else
         worldPoint = PelteTo.FocusCamera.use.focusPoint; 
      
      // Kept in camera-local space so the plane follows the camera as the focus point moves during
      // the drag.
      localPlanePos = PelteTo.FocusCamera.use.transform.InverseTransformPoint ( worldPoint); 
   }
   
   ////////////////////////////////////////////////////
   public override void OnDrag(Vector2 delta)
   {   
      Plane movePlane = new Plane (PelteTo.FocusCamera.use.transform.forward, PelteTo.FocusCamera.use.transform.TransformPoint( localPlanePos)); 
	
      // Rays through the screen origin and through the point (delta.x, delta.y) differ by exactly
      // the drag delta. Their hits on the plane therefore give the world-space movement for that
      // delta.
      Ray previousRay = PelteTo.FocusCamera.use.focusCamera.ScreenPointToRay(Vector3.zero);
      Ray newRay = PelteTo.FocusCamera.use.focusCamera.ScreenPointToRay(delta);

      float prevRayDist;
      movePlane.Raycast(previousRay, out prevRayDist);

      float newRayDist;
      movePlane.Raycast(newRay, out newRayDist);

      Vector3 moveDelta = newRay.GetPoint(newRayDist) - previousRay.GetPoint(prevRayDist);

      Vector3 pos = PelteTo.FocusCamera.use.focusPoint;
      // Subtracting moves the focus against the drag direction.
      PelteTo.FocusCamera.use.focusPoint = pos - moveDelta;
   }
}
