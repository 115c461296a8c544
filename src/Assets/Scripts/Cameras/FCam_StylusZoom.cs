/*
 * Zooms the focus camera with the stylus. Each drag changes the camera distance by the change in
 * the stylus's screen-space z since the previous drag, scaled by zoomSensitivity. The stylus
 * pointer is hidden while pressed.
 */
using UnityEngine;

public class FCam_StylusZoom : FCam_StylusBase 
{
   private float previousStylusDistanceFromScreen;
   /// <summary>
   /// With the negative default, distance minus dz times -5 means a z increase of 0.1 adds 0.5 to
   /// the distance.
   /// </summary>
   public float zoomSensitivity = -5.0f; 
      
   public override void OnPressDown()
   {
      previousStylusDistanceFromScreen = zSpaceStylus.use.positionInScreenSpace.z;
      StylusPointer.use.state = StylusPointer.State.hidden;
   }
   
   public override void OnDrag(Vector2 delta)
   {
      float distanceFromScreen = zSpaceStylus.use.positionInScreenSpace.z;
      
      float delta_screenDist = distanceFromScreen - previousStylusDistanceFromScreen;
      
      float newCameraDist = PelteTo.FocusCamera.use.distance - delta_screenDist * zoomSensitivity;
      
      PelteTo.FocusCamera.use.SetDistance(newCameraDist, false);
      
      previousStylusDistanceFromScreen = distanceFromScreen;
   }
   
    public override void OnPressUp()
   {
      StylusPointer.use.state = StylusPointer.State.unknown;
   }
}
