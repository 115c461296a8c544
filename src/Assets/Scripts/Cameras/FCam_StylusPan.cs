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
      Vector3 stylusPos = zSpaceStylus.use.positionInScreenSpace;
      
      Vector3 stylusMove = stylusPos - previousStylusPos;
      stylusMove.z = 0f;
      
      // the scene follows the stylus across the screen plane, as the mouse pan drags it with the pointer
      PelteTo.FocusCamera.use.focusPoint -= transform.TransformDirection(stylusMove) * PelteTo.FocusCamera.use.distance;
      
      previousStylusPos = stylusPos;
   }
   
   public float zoomSensitivity = 0.1f;
}
