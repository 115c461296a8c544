/*
 * Stylus orbit tool that sets up a pivot at press time, as the mouse orbit does, and hides the
 * stylus pointer until release. Its OnDrag is empty, so drags leave the camera unchanged.
 */
using UnityEngine;

public class FCam_StylusOrbit : FCam_StylusBase 
{
   private Vector3 positionOffset;
   public float sensitivity = 0.1f;
      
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
         positionOffset = transform.InverseTransformPoint ( PelteTo.FocusCamera.use.focusPoint);
      }  
      
      StylusPointer.use.state = StylusPointer.State.hidden;
   }
    
   public override void OnPressUp()
   {
      // Release returns the pointer to the unknown state.
      StylusPointer.use.state = StylusPointer.State.unknown;
   }
   
   public override void OnDrag(Vector2 delta)
   {
   }
}
