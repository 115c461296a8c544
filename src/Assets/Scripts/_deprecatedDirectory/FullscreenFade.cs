/*
 * Fades a full-screen sprite in and out in answer to the ShowFullscreenFade and HideFullscreenFade
 * notifications. Showing turns on the component and its collider and tweens alpha from 0 to 0.9,
 * while hiding tweens it from 0.9 back to 0. AlphaTweenFinished turns the collider and component
 * off again only after a hide.
 */
using UnityEngine;

public class FullscreenFade : MonoBehaviour {
	
	/// <summary>
	/// True after a show and false after a hide, so a finished fade-in leaves the collider on.
	/// </summary>
	bool isOn;

	void Start (){
		NotificationCenter.DefaultCenter().AddObserver(this, "ShowFullscreenFade");
		NotificationCenter.DefaultCenter().AddObserver(this, "HideFullscreenFade");
		// Starts disabled; the show notification is what enables it.
		enabled = false;
	}
	
	void ShowFullscreenFade(){
		enabled = true;
		GetComponent<Collider>().enabled = true;
		UISprite mySprite = gameObject.GetComponent<UISprite>();
		mySprite.alpha = 0;
		TweenAlpha myTweenAlpha = gameObject.GetComponent<TweenAlpha>();
		if(myTweenAlpha == null){
			Debug.LogError("TweenAlpha not found when it should be there.");
		}
		myTweenAlpha.from = 0f;
		myTweenAlpha.to = .9f;
		myTweenAlpha.ResetToBeginning();
		myTweenAlpha.PlayForward();
		isOn = true;
	}
	
	void HideFullscreenFade(){
		UISprite mySprite = gameObject.GetComponent<UISprite>();
		mySprite.alpha = 0;
		TweenAlpha myTweenAlpha = gameObject.GetComponent<TweenAlpha>();
		if(myTweenAlpha == null){
			Debug.LogError("TweenAlpha not found when it should be there.");
		}
		myTweenAlpha.from = .9f;
		myTweenAlpha.to = 0f;
		myTweenAlpha.ResetToBeginning();
		myTweenAlpha.PlayForward();
		isOn = false;
	}
	
	public void AlphaTweenFinished(){
		if(!isOn){
			GetComponent<Collider>().enabled = false;
			enabled = false;
		}
	}
}
