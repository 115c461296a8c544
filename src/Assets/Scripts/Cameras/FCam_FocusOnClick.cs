/*
 * Glides the focus camera's focus point to the clicked surface point when anatomy or a landmark is
 * clicked with a non-primary button. DoMove records the start and end points and starts an iTween
 * value tween from 0 to 1. TweeenUpdate stores each tween value, and Update lerps the focus point
 * with it.
 */
using UnityEngine;

public class FCam_FocusOnClick : MonoBehaviour
{
   public float moveSpeed = 0.5f;
   
   iTween.EaseType easeType = iTween.EaseType.easeInOutQuad; 
   float tweenVal = -1;
   Vector3 startPos  = Vector3.zero;
   Vector3 endPos    = Vector3.zero;
   
   ///////////////////////////////////////////
   void Start()
   {
      NotificationCenter.DefaultCenter().AddObserver (this, "ClickOnAnatomy");
      NotificationCenter.DefaultCenter().AddObserver (this, "ClickOnLandmark");
   }
   
   ///////////////////////////////////////////
   void Update()
   {
      // A negative tweenVal means no move is in progress.
      if (tweenVal < 0)
         return;
      
      PelteTo.FocusCamera.use.focusPoint = Vector3.Lerp (startPos, endPos, tweenVal); 
      
      // Once the tween reports exactly 1, the move is finished and the idle marker -1 is restored.
      if (tweenVal == 1)
      {
         tweenVal = -1;
      }
   }
   
   ///////////////////////////////////////////
   private void ClickOnAnatomy()
   {
      DoMove(); 
   }
   
   private void ClickOnLandmark()
   {
      DoMove(); 
   }
   
   
   ///////////////////////////////////////////
   private void DoMove ()
   {
      // A primary-button click never moves the focus.
      if ( CAButtonType.IsPrimary ( UICamera.currentTouchID))
         return; 
      
      startPos = PelteTo.FocusCamera.use.focusPoint;
      endPos = UICamera.lastHit.point; 
      
      // Passing speed instead of time lets iTween work out the duration from moveSpeed.
      iTween.ValueTo(gameObject, iTween.Hash("from", 0, 
                  "to", 1, 
                  "speed", moveSpeed, 
                  "easetype", easeType, 
                  "onupdate", "TweeenUpdate"));
   }
   
   private void TweeenUpdate(float val)
   {
      tweenVal = val; 
   }
   
}
