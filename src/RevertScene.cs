/*
 * On the ClickRevert notification, posts SetToSlide with the focused slide's data, or else with
 * the slide whose index is 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class RevertScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter ().AddObserver (this, "ClickRevert");        

	}
	
	void ClickRevert (Notification n){
		if( PresenterController.use.focusedSlide != null ){
			NotificationCenter.DefaultCenter ().PostNotification (this, "SetToSlide", PresenterController.use.focusedSlide.myData ); 

		} else if(PresenterController.use.slideCount > 0 ){
			List<PresenterSlideData_v1> allSlideData = PresenterController.use.GetAllSlideData();
			foreach( PresenterSlideData_v1 datum in allSlideData){
				// If no slide has index 0, nothing is posted.
				if( datum.index == 0 ){
					NotificationCenter.DefaultCenter ().PostNotification (this, "SetToSlide", datum ); 
					break;
				}
			}
		}		
		//no slides - no nothing
	}
}
