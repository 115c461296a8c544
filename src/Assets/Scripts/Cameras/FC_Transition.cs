/*
 * Moves the shared focus camera from its current data to a target over about two seconds, driven
 * by two notifications. DoStateTransition takes its target from a TransitionAnatomyState and
 * either applies it at once or starts an animated move. DoCameraTransition takes a FocusCameraData
 * directly and always animates. While DoTransition is set, Update blends focus point, rotation and
 * distance from startState to finishState each frame, and it stops once the blend factor reaches
 * 1.
 */
using UnityEngine;

public class FC_Transition: MonoBehaviour 
{
   PelteTo.FocusCameraData startState; 
   PelteTo.FocusCameraData finishState; 
   
   bool DoTransition = false;
   float tweenVal = -1;
   float currentTime; 
   iTween.EaseType easeType = iTween.EaseType.easeInOutQuad; 
   Quaternion currentRot; 
   
   //
   //////////////////////////////////////////////////////////////////
   void Start() 
   {
      NotificationCenter.DefaultCenter().AddObserver (this, "DoStateTransition");
      NotificationCenter.DefaultCenter().AddObserver (this, "DoCameraTransition");
   }
   
      
   //
   //////////////////////////////////////////////////////////////////
   void Update()
   {
      if (DoTransition == false)
         return; 
      
      // The blend factor grows linearly with elapsed time: 0.5 after one second, 1 after two.
      // currentTime is advanced after the blend, so the frame that first reaches tweenVal >= 1
      // also applies the end pose, since Lerp clamps the factor at 1.
      tweenVal = (currentTime / 2);

		PelteTo.FocusCamera.use.focusPoint = Vector3.Lerp (startState.focusPos, finishState.focusPos, tweenVal); 
		
		currentRot = Quaternion.Lerp(startState.focusRot, finishState.focusRot, tweenVal);
      // On zSpace the roll, the z Euler angle, is zeroed in the blended rotation before it is
      // applied.
      if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         Vector3 mV = currentRot.eulerAngles;
         mV.z = 0; 
			PelteTo.FocusCamera.use.focusRotation =  Quaternion.Euler(mV);  
		} 
		else 
		{
			PelteTo.FocusCamera.use.focusRotation = currentRot;
      }
		
		float dist = Mathf.Lerp(startState.distance, finishState.distance, tweenVal); 
		PelteTo.FocusCamera.use.SetDistance(dist, false);
		
      currentTime += Time.deltaTime;
      
      if (tweenVal >= 1)
      {
         DoTransition = false; 
      }
   }
   
   private void DoStateTransition(Notification n)
   {
      TransitionAnatomyState state = (TransitionAnatomyState) n.data;

      // In both branches the target passes through the camera's UpdateData before it is used.
      finishState = PelteTo.FocusCamera.use.UpdateData(state.finalState.focusCamData.Copy()); 

      if (state.doImmediate)
      {
		   PelteTo.FocusCamera.use.focusCameraData = finishState;
      }
      else
      {
		   startState = PelteTo.FocusCamera.use.focusCameraData;
		   finishState = finishState; 

         // Resetting currentTime restarts the blend at factor 0 from whatever data the camera
         // holds now.
         currentTime = 0;  
         DoTransition = true; 
		}
  }

   private void DoCameraTransition(Notification n)
   {
      startState = PelteTo.FocusCamera.use.focusCameraData;
		finishState = (PelteTo.FocusCameraData) n.data;  
      currentTime = 0;
      DoTransition = true;
      
      // this iTween is just a quick way to get from 0 to 1 over 2 secs. 
      float t = 2.0f; 
      // The tween reports an eased value from 0 to 1 to TweeenUpdate over t seconds. Update still
      // recomputes tweenVal from currentTime each frame before using it.
      iTween.ValueTo(gameObject, iTween.Hash("from", 0,
                  "to", 1, 
                  "time", t, 
                  "easetype", easeType, 
                  "onupdate", "TweeenUpdate"));
   }
   
   private void TweeenUpdate(float percent)
   {
      tweenVal = percent; 
   }
   
}
