/*
 * Animates a landmark's arrival, state changes and removal. It pops in from zero scale on Start,
 * moves to a new state either instantly or by easing color and scale over a duration, and shrinks
 * out before destroying its GameObject.
 */
using UnityEngine;
using ObvoRa;
using System.Collections;

namespace PelteTo {

public class LandmarkTransition : MonoBehaviour {
	
	private Landmark myLandmark = null;
	private bool isTransitioning = false;
	private Vector3 storedScale = Vector3.one;
	
	void Awake () {
		    myLandmark = GetComponent<Landmark>();
	}

	public void DoStateTransition( LandmarkData desiredState, float duration ) {
		if ( isTransitioning ) {
      		// Quick Fade into desired pose
			StopAllCoroutines();
		}

		// A duration of zero or less applies the whole state at once.
		bool isInstantaneous = (duration <= 0.0f) ? true : false;

		if ( isInstantaneous ) {
			myLandmark.myData = desiredState;
		} else {
			StartCoroutine( DoTransition( desiredState, duration ) );
		}
	}

	void Start()
	{
		PopIn( myLandmark.myData );
	}

	private void PopIn( LandmarkData desiredState ) {
		// Kinetic hat scale from 0 to our landmarkdatastate over 1 sec
		Vector3 scale = desiredState.localScale;
		// Applying the data sets the target scale, and the next line drops it to zero so iTween
		// can grow it back over one second.
		myLandmark.myData = desiredState;

		transform.localScale = Vector3.zero;
		iTween.ScaleTo( gameObject, iTween.Hash( "scale", scale, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic ) );
	}
	
	public void PopOutAndDie() {
		Landmarks parentLandmarks = transform.parent.GetComponent<Landmarks>();
		parentLandmarks.UnregisterLandmark(myLandmark);

        if ( CASelection.use != null ) {
            CASelection.use.Remove( gameObject );
        }

		// iTween calls PopOutComplete by name when the shrink ends.
		iTween.ScaleTo( gameObject, iTween.Hash( "scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "PopOutComplete" ) );
	}
	
	private void PopOutComplete() {
		Destroy( gameObject );
	}

	IEnumerator DoTransition( LandmarkData desiredState, float duration ) {
		isTransitioning = true;
		
		float timer = 0.0f;
		// The curve runs from 0 at time 0 to 1 at duration; with duration 2 and timer 1, val is
		// 0.5.
		AnimationCurve ac = AnimationCurve.EaseInOut(0, 0.0f, duration, 1.0f);
		
		// Store initial state
		LandmarkData startingState = myLandmark.myData;
		
		while ( timer < duration ) {
			float val = ac.Evaluate(timer);
			
			myLandmark.color = Color.Lerp(startingState.color, desiredState.color, val);
			myLandmark.scale = Vector3.Lerp(startingState.localScale, desiredState.localScale, val);
			
			yield return null;
			timer += RealTime.deltaTime;
		}

		// Only color and scale are eased; position, rotation, label and parent jump to the target
		// here in one assignment.
		myLandmark.myData = desiredState;
		
		isTransitioning = false;
	}
}

}
