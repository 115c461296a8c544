/*
 * Shows the icon for the slide's current mode. When the mode changes, it animates a flip to the
 * new icon. On every OnChange from the parent SlideUI_ManageUI, HandleOnChange compares the
 * manager's mode with the cached _currentMode. On a real change it runs a 0-to-2 iTween value
 * tween. OnTweenUpdate uses that tween value to drive this object's rotation and alpha. The icon
 * swaps at the midpoint, while the widget is edge-on and transparent.
 */
using UnityEngine;

public class SlideUI_HandleIcons : MonoBehaviour {

	public GameObject snapshotIcon;
	public GameObject labelMatchIcon;
	public GameObject assemblyIcon;
	public GameObject objectPickIcon;
	public GameObject multipleChoiceIcon;
	public GameObject gauge;

	SlideUI_ManageUI _myManager;
	UIWidget _myWidget;
	UISprite _dial;
	bool _showingDial = false;
	ObvoRa.PresenterSlide.Mode _currentMode;
	
	void HandleOnChange() {
	
		if(_showingDial) {
			_showingDial = false;
			SetIconActive(_currentMode);
		}

		if(_myManager.mode == _currentMode) {
			return;
		}

		// The new mode is cached before the tween starts, because OnTweenUpdate reads _currentMode
		// at the halfway point to pick the icon to show.
		_currentMode = _myManager.mode;

		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 2, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart, 
			"onupdate", "OnTweenUpdate", "onfinish", "OnTweenFinish"));

	}

	/// <summary>
	/// The range 0-1 is the outgoing half and 1-2 the incoming half. In the first half, rotation
	/// goes from identity to 90° about X and alpha goes from 1 to 0. In the second half, rotation
	/// goes from -90° back to identity and alpha returns to 1. Example: at val 1.5, alphaFrom is
	/// 0.5, the rotation is -45° and the alpha is 0.5.
	/// </summary>
	void OnTweenUpdate(float val) {

		float alphaFrom = val;
		float alphaTo = 1f;
		float gaugeAlphaFrom = 0f;
		Quaternion fromAngle = Quaternion.identity;
		Quaternion toAngle = Quaternion.AngleAxis( 90f, new Vector3(1f, 0f, 0f));

		if(val > 1f) {
			alphaFrom = val - 1f;
			alphaTo = 0f;
			gaugeAlphaFrom = 1f;
			fromAngle = Quaternion.AngleAxis( -90f, new Vector3(1f, 0f, 0f));
			toAngle = Quaternion.identity;
			// This runs on every frame past the midpoint, so the new icon is in place while the
			// widget is at alpha 0.
			SetIconActive(_currentMode);
		}

		transform.localRotation = Quaternion.Slerp(fromAngle, toAngle, alphaFrom);
		_myWidget.alpha = Mathf.Lerp(alphaTo, gaugeAlphaFrom, alphaFrom);

	}

	/// <summary>
	/// Restores the resting rotation and full alpha, and shows the current mode's icon.
	/// </summary>
	void OnTweenFinish() {
		transform.localRotation = Quaternion.identity;
		_myWidget.alpha = 1f;
		SetIconActive(_currentMode);
	}

	/// <summary>
	/// A mode not listed here leaves the icons as they are.
	/// </summary>
	void SetIconActive(ObvoRa.PresenterSlide.Mode mode) {
		if(mode == ObvoRa.PresenterSlide.Mode.assembly) {
			SetIconActive(assemblyIcon);
		} else if(mode == ObvoRa.PresenterSlide.Mode.labelMatch) {
			SetIconActive(labelMatchIcon);
		} else if(mode == ObvoRa.PresenterSlide.Mode.multipleChoice) {
			SetIconActive(multipleChoiceIcon);
		} else if(mode == ObvoRa.PresenterSlide.Mode.objectPick) {
			SetIconActive(objectPickIcon);
		} else if(mode == ObvoRa.PresenterSlide.Mode.snapshot) {
			SetIconActive(snapshotIcon);
		}
	}

	/// <summary>
	/// Activates only the given object and deactivates every other icon, including the gauge.
	/// </summary>
	void SetIconActive(GameObject icon) {
		if(icon == snapshotIcon) {
			snapshotIcon.SetActive(true);
		} else {
			snapshotIcon.SetActive(false);
		}

		if(icon == labelMatchIcon) {
			labelMatchIcon.SetActive(true);
		} else {
			labelMatchIcon.SetActive(false);
		}

		if(icon == assemblyIcon) {
			assemblyIcon.SetActive(true);
		} else {
			assemblyIcon.SetActive(false);
		}

		if(icon == objectPickIcon) {
			objectPickIcon.SetActive(true);
		} else {
			objectPickIcon.SetActive(false);
		}

		if(icon == multipleChoiceIcon) {
			multipleChoiceIcon.SetActive(true);
		} else {
			multipleChoiceIcon.SetActive(false);
		}

		if(icon == gauge) {
			gauge.SetActive(true);
		} else {
			gauge.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {

		_myWidget = GetComponent<UIWidget>();
		_dial = gauge.GetComponent<UISprite>();
		
		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;
		// Seeds _currentMode from the slide so that the first change event animates only when the
		// mode actually differs.
		_currentMode = _myManager.mySlide.mode;

		SetIconActive(_myManager.mySlide.mode);

	}
	
}
