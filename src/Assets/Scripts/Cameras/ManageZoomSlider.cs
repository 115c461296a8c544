/*
 * Keeps a vertical slider and the focus camera's distance percent in step in both directions.
 * Slider updates set the camera's percent. CameraHasMoved notifications push the camera's percent
 * back into the slider through SetPercent_Quiet.
 */
using UnityEngine;

public class ManageZoomSlider : MonoBehaviour 
{
   private UI_VerticalSlider mySlider;
   
   /////////////////////////////////////////////////////////
   private void Awake()
   {
      NotificationCenter.DefaultCenter().AddObserver(this, "CameraHasMoved");
   }
   
   /////////////////////////////////////////////////////////
   void Start () 
   {
      mySlider = GetComponent<UI_VerticalSlider>();
      
      // Also syncs once, half a second after Start, without waiting for a notification.
      Invoke("CameraHasMoved", 0.5f);
   }
   
   /////////////////////////////////////////////////////////
   void OnSliderUpdate () 
   {
      PelteTo.FocusCamera.use.distancePercent = mySlider.GetCurrentPercent();
   }
  
   private void CameraHasMoved()
   {
      mySlider.SetPercent_Quiet( PelteTo.FocusCamera.use.distancePercent);
   }
}
