/*
 * Orbits the focus camera with mouse drags around a pivot chosen at press time: the focus point
 * for a background press, or the hit point for a press on anatomy. The pivot is this object's
 * transform, aligned with the camera's rotation. Drags rotate the pivot, and the camera's rotation
 * and focus point are then copied from it.
 */
using UnityEngine;

public class FCam_MouseOrbit : FCam_MouseBase 
{
   private Vector3 positionOffset;
   public float mouseSensitivity = 0.1f;
      
   /////////////////////////////////////////////////////
   public override void Start()
   {
      base.Start(); 
      NotificationCenter.DefaultCenter().AddObserver (this, "OrbitToggled");
   }
   
   ////////////////////////////////////////////////////
   private void OrbitToggled(Notification n)
   {
      toolIsEnabled = (bool) n.data; 
   }

   ////////////////////////////////////////////////////
   public override void OnPressDown()
   {   
      transform.rotation = PelteTo.FocusCamera.use.focusRotation;

      if (pressOnBG == true)
      {
         positionOffset = Vector3.zero;
         transform.position = PelteTo.FocusCamera.use.focusPoint;
      }
      else
      {
         transform.position = UICamera.lastHit.point; 
         // Stores the focus point in pivot-local space, so rotating the pivot swings the focus
         // point around the hit point.
         positionOffset = transform.InverseTransformPoint ( PelteTo.FocusCamera.use.focusPoint); 
      }      
   }
   
   ////////////////////////////////////////////////////
   public override void OnDrag(Vector2 delta)
   {
       // Example: a horizontal delta of 50 at sensitivity 0.1 yaws the pivot 5 degrees about world
       // up. Vertical movement pitches about the pivot's right axis, read after the yaw.
       delta *= mouseSensitivity; 

       transform.Rotate(new Vector3(0, 1, 0), delta.x, Space.World);   
       
       Vector3 rightA = transform.right;
       
       transform.Rotate(rightA,-delta.y,Space.World); 
       
       PelteTo.FocusCamera.use.focusRotation = transform.rotation; 
       // With a zero offset, as after a background press, the focus point stays at the pivot and
       // only the rotation changes.
       PelteTo.FocusCamera.use.focusPoint = transform.TransformPoint (positionOffset); 
   }
}
