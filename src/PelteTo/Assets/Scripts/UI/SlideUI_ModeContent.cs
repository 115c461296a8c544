/*
 * Base class for per-mode content panels. Each panel subscribes to its parent manager and keeps
 * its GameObject active only while the slide's mode equals myMode.
 */
using UnityEngine;

public class SlideUI_ModeContent : MonoBehaviour {

	public ObvoRa.PresenterSlide.Mode myMode;

	[HideInInspector]
	public SlideUI_ManageUI _myManager;

	public virtual void HandleOnChange() {
		if(_myManager.mode == myMode) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false); 
		}
	}

	public virtual void Start() {

		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;
		bool on = _myManager.mode == myMode ? true : false;
		gameObject.SetActive(on);
		
	}
}
