/*
 * Zooms the focus camera by changing its distance. Drags change the distance linearly with
 * vertical movement. The scroll wheel changes it in proportion to the distance above the minimum.
 */
using UnityEngine;


public class FCam_MouseZoom : FCam_MouseBase
{
   public float sensitivity = 0.001f;
   public float scrollbarSensitivty = 1.0f;
   
   public float distanceGain = 1.0f;
   
   /////////////////////////////////////////////////////
   public override void Start()
   {
      base.Start(); 
      NotificationCenter.DefaultCenter().AddObserver (this, "ZoomToggled");
   }
   

   private void ZoomToggled(Notification n)
   {
      toolIsEnabled = (bool) n.data; 
   }
   
   ////////////////////////////////////////////////////
   public override void OnDrag(Vector2 delta)
   {
      // Example: a delta.y of 100 at sensitivity 0.001 adds 0.1 to the distance.
      float newDistance = PelteTo.FocusCamera.use.distance + delta.y * sensitivity;
      PelteTo.FocusCamera.use.SetDistance(newDistance, false);
    }
   
   ////////////////////////////////////////////////////
   public  override void OnRoll (float delta)
   {
      // The step is the distance above the minimum times distanceGain. With a gain of 1, distance
      // 5 and minimum 1, the step is 4: scrolling in gives 1 and scrolling out gives 9.
      float  amt = PelteTo.FocusCamera.use.distance - PelteTo.FocusCamera.use.minDistance; 
      
      float zoomAmt = amt * distanceGain;
      
      float newDist = PelteTo.FocusCamera.use.distance; 
      if ( delta > 0 )
      {
         newDist -= zoomAmt; 
      }
      else
      {
         newDist += zoomAmt; 
      }
      
      PelteTo.FocusCamera.use.SetDistance(newDist, false);
   }
}
