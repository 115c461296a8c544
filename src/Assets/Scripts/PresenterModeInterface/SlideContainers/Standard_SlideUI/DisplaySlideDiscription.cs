/*
 * Shows and edits the focused slide's text in a label whose UIInput writes back to the slide's
 * SlideUI_ManageUI. On a focused-slide change it runs a flip driven by iTween from 0 to 2 over the
 * slide's transitionTime, turning the old text out and the new text in. The two notifications it
 * observes set or clear the text at once. Editing mode enables the button and the hint, and edits
 * commit on submit or deselect; Escape restores the value held at selection.
 */
using UnityEngine;

public class DisplaySlideDiscription : MonoBehaviour 
{
	public UILabel myLabel;

	public UI_HideTextboxHint myHint;
	
	private UIButton _myButton;
	private UIInput _myInput;
	private string _finalText = string.Empty;
	private string _storedValue = string.Empty;

	private void Start()
	{
		_myButton = GetComponent<UIButton>();
		_myInput = myLabel.gameObject.GetComponent<UIInput>();

		EventDelegate.Add(_myInput.onSubmit, OnSubmit);

		UIEventListener.Get(_myInput.gameObject).onSelect += OnInputSelect;
		UIEventListener.Get (_myInput.gameObject).onKey += OnInputKey;

		PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;

		NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideDescriptionUpdate");
		NotificationCenter.DefaultCenter().AddObserver(this, "SlideDescriptionReset");

		// Fills the label before the hint is hidden; the delayed editing-state call then shows or
		// hides the hint.
		OnSlideDescriptionUpdate();

		myHint.gameObject.SetActive(false);

		PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;
		Invoke ("HandleOnEditingStateChange", 0.1f);
	}

	private void OnSubmit()
	{
		if(_storedValue != _myInput.value)
		{
			// Posted only when the value changed since selection; the slide text is written either
			// way.
			NotificationCenter.DefaultCenter().PostNotification(this, "NewSessionDescriptionSubmitted", _myInput.value);
		}

		if(PresenterController.use != null && PresenterController.use.focusedSlide != null)
		{
			SlideUI_ManageUI slideUI = PresenterController.use.focusedSlide.gameObject.GetComponent<SlideUI_ManageUI>();
			// The new text goes to the SlideUI_ManageUI component on the focused slide's
			// GameObject.
			slideUI.text = _myInput.value;
		}

		_storedValue = _myInput.value;
		UICamera.selectedObject = null;
	}

	private void OnPress()
	{
		// Selection is deferred by 0.1 s through SetInputSelected.
		Invoke("SetInputSelected", 0.1f);
	}
	
	private void OnClick()
	{
		Invoke("SetInputSelected", 0.1f);
	}
	
	private void SetInputSelected()
	{
		_myInput.isSelected = true;
	}

	private void HandleOnEditingStateChange()
	{
		if(PresenterController.use.isEditing)
		{
			_myButton.isEnabled = true;
			myHint.gameObject.SetActive(true);
		}
		else
		{
			if(UICamera.selectedObject == _myInput.gameObject)
			{
				UICamera.selectedObject = null;
			}

			_myButton.isEnabled = false;
			myHint.gameObject.SetActive(false);
		}
	}

	private void OnSlideDescriptionUpdate()
	{
		if(PresenterController.use != null && PresenterController.use.focusedSlide != null)
		{
			myLabel.text = PresenterController.use.focusedSlide.text;
			_myInput.value = PresenterController.use.focusedSlide.text;
		}
		else
		{
			myLabel.text = string.Empty;
			_myInput.value = string.Empty;
		}
		
		myHint.TriggerUpdate();
	}

	private void SlideDescriptionReset()
	{
		// Clears the text without updating the hint, unlike OnSlideDescriptionUpdate.
		myLabel.text = string.Empty;
		_myInput.value = string.Empty;
	}

	private void HandleOnFocusedSlideChange(PresenterSlideData_v1 newSlide)
	{
		// With no focused slide, the text flips to empty over the default 1 s.
		_finalText = string.Empty;
		float transTime = 1f;
		
		if (PresenterController.use != null && PresenterController.use.focusedSlide != null) 
		{
			_finalText = PresenterController.use.focusedSlide.text;
			transTime = PresenterController.use.focusedSlide.transitionTime;
		}
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 2, "time", transTime, "easetype", iTween.EaseType.easeInOutQuart, "onupdate", "OnTweenUpdate", "onfinish", "OnTweenFinish"));
	}

	private void OnInputSelect(GameObject go, bool selected)
	{
		if (selected) 
		{
			_storedValue = _myInput.value;
		}
		else
		{
			OnSubmit();
		}
	}
	
	private void OnInputKey(GameObject go, KeyCode code)
	{
		if (code == KeyCode.Escape) 
		{
			_myInput.value = _storedValue;
			return;
		}
	}

	private void OnTweenUpdate(float val)
	{
		float trueVal = val;
		float fromAlpha = 1f;
		float toAlpha = 0f;
		Quaternion fromRot = Quaternion.identity;
		Quaternion toRot = Quaternion.AngleAxis (90, new Vector3(1, 0, 0));

		// Up to 1 the label rotates from upright to 90 degrees about X and fades from 1 to 0. Past
		// 1 the new text is set on every update, and the label rotates in from -90 degrees while
		// fading back to 1. For example, val 1.25 gives trueVal 0.25 and alpha 0.25.
		if(val > 1)
		{
			trueVal = (val - 1);
			fromAlpha = 0;
			toAlpha = 1f;
			fromRot = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
			toRot = Quaternion.identity;
			
			myLabel.text = _finalText;
			_myInput.value = _finalText;
		}
		
		transform.localRotation = Quaternion.Slerp(fromRot, toRot, trueVal);
		// Only the label's alpha fades, while the rotation applies to this whole object.
		myLabel.alpha = Mathf.Lerp(fromAlpha, toAlpha, trueVal);
	}
	
	private void OnTweenFinish()
	{
		// Puts the label in its resting state: upright, fully opaque, with the new text in both
		// the label and the input.
		transform.localRotation = Quaternion.identity;
		myLabel.alpha = 1f;
		myLabel.text = _finalText;
		_myInput.value = _finalText;
	}

	private void OnDestroy()
	{
		if(PresenterController.use != null)
		{
			PresenterController.use.OnEditingStateChange -= HandleOnEditingStateChange;
			PresenterController.use.OnFocusedSlideChange -= HandleOnFocusedSlideChange;
		}
	}
}
