/*
 * Stylus tool that records the focus point and a pivot at press time. On each drag it changes the
 * focus camera's distance by how far the stylus moved in screen-space z. The stylus pointer is
 * hidden from press to release.
 */
using UnityEngine;

public class FCam_StylusPan : FCam_StylusBase 
{
   private Vector3 localPlanePos;
   private float previousStylusDistanceFromScreen;
   private Vector3 previousStylusPos; 
   
   
   public override void OnPressDown()
   {
      Vector3 worldPoint = PelteTo.FocusCamera.use.focusPoint;
      worldPoint = PelteTo.FocusCamera.use.focusPoint;
      localPlanePos = PelteTo.FocusCamera.use.transform.InverseTransformPoint ( worldPoint);
         
      // Baseline for the per-drag depth difference. It is updated after every drag, so each step
      // uses only the change since the previous one.
      previousStylusDistanceFromScreen = zSpaceStylus.use.positionInScreenSpace.z;
      previousStylusPos = zSpaceStylus.use.positionInScreenSpace;
      
      transform.rotation = PelteTo.FocusCamera.use.focusCamera.transform.rotation;
      
      if (pressOnBG == true)
      {
         transform.position = PelteTo.FocusCamera.use.focusPoint;
      }
      else
      {
         transform.position = UICamera.lastHit.point; 
      }  
      
      StylusPointer.use.state = StylusPointer.State.hidden;
   }
    
   public override void OnPressUp()
   {
      StylusPointer.use.state = StylusPointer.State.unknown;
   }
   
   public override void OnDrag(Vector2 delta)
   {  
      float distanceFromScreen = zSpaceStylus.use.positionInScreenSpace.z;
      
      float delta_screenDist = distanceFromScreen - previousStylusDistanceFromScreen;
      
      // Example: if the stylus z grows by 0.2 with zoomSensitivity 0.1, the distance drops by
      // 0.02.
      float newCameraDist = PelteTo.FocusCamera.use.distance - delta_screenDist * zoomSensitivity;
      
      PelteTo.FocusCamera.use.SetDistance(newCameraDist, false);
      
      previousStylusDistanceFromScreen = distanceFromScreen;
   }
   
   /// <summary>
   /// Scales a change in stylus depth into a change in camera distance.
   /// </summary>
   public float zoomSensitivity = 0.1f;
}
