/*
 * Shows one multiple-choice answer of the focused slide, chosen by myIndex: 0, 1 and 2 map to
 * answer1, answer2 and answer3 of its multiChoiceModeData. A focused-slide change plays a
 * two-phase flip, driven by iTween from 0 to 2 over the slide's transitionTime, with the text
 * swapped at the midpoint. The two notifications it observes instead refresh the text at once
 * through SetFromFocusedSlide. In editing mode a click selects the input and edits are written
 * back to the slide; outside it, a click posts ClickOnMultipleChoiceAnswer with myIndex.
 */
using UnityEngine;

public class DisplayMultipleChoiceAnswer : MonoBehaviour 
{
	public UILabel myLabel;
	
	public int myIndex;

	public UI_HideTextboxHint myHint;
	
	private UIButton _myButton;
	private UIInput _myInput;
	private string _finalText = string.Empty;
	private string _storedValue = string.Empty;
	
	private UIWidget _myWidget;
	private PunchOnClick _punchOnClick;
	private float _punchAmount;

	private bool _isShown = false;

	/// <summary>
	/// fullyHidden means there is nothing to animate; updatingText flips out and back in with new
	/// text.
	/// </summary>
	private enum TransitionState
	{
		fullyHidden,
		fadingToShown,
		fadingToHidden,
		updatingText
	}

	private TransitionState transitionState = TransitionState.fullyHidden;

	private void OnClick()
	{
		if(PresenterController.use.isEditing)
		{
			UICamera.selectedObject = _myInput.gameObject;
		}
		else
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "ClickOnMultipleChoiceAnswer", myIndex);
		}
	}

	private void Start()
	{
		_myWidget = GetComponent<UIWidget>();
		_punchOnClick = GetComponent<PunchOnClick>();
		// Saved before editing mode can zero it, so leaving editing mode restores the original
		// punch amount.
		_punchAmount = _punchOnClick.amount;
		// Starts invisible and unclickable, matching _isShown false and the fullyHidden state.
		_myWidget.alpha = 0;
		
		_myWidget.GetComponent<BoxCollider>().enabled = false;

		_myInput = myLabel.gameObject.GetComponent<UIInput>();
		EventDelegate.Add(_myInput.onSubmit, OnSubmit);

		UIEventListener.Get(_myInput.gameObject).onSelect += OnInputSelect;
		UIEventListener.Get (_myInput.gameObject).onKey += OnInputKey;

		PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
		PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;

		NotificationCenter.DefaultCenter().AddObserver(this, "MultipleChoiceAnswerUpdated");
		NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideUIChange");

		Invoke ("HandleOnEditingStateChange", 0.1f);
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

	private void OnSubmit()
	{
		if (PresenterController.use != null && PresenterController.use.focusedSlide != null) 
		{
			if (myIndex == 0) 
			{
				PresenterController.use.focusedSlide.multiChoiceModeData.answer1 = _myInput.value;
			} 
			else if (myIndex == 1) 
			{
				PresenterController.use.focusedSlide.multiChoiceModeData.answer2 = _myInput.value;
			}
			else if (myIndex == 2)
			{
				PresenterController.use.focusedSlide.multiChoiceModeData.answer3 = _myInput.value;
			}

			// Posted even when myIndex is outside 0 to 2 and nothing was written; observers of
			// this notification, this object among them, refresh through SetFromFocusedSlide.
			NotificationCenter.DefaultCenter().PostNotification(this, "MultipleChoiceAnswerUpdated");
		}

		_storedValue = _myInput.value;
		UICamera.selectedObject = null;
	}

	private void HandleOnEditingStateChange()
	{
		if(PresenterController.use.isEditing)
		{
			_myInput.enabled = true;

			myHint.gameObject.SetActive(true);
			// No punch animation on click while editing.
			_punchOnClick.amount = 0f;
			// Copies the shown text into the input so editing starts from it.
			_myInput.value = myLabel.text;
			
			myHint.TriggerUpdate();
		}
		else
		{
			_myInput.RemoveFocus();
			_myInput.enabled = false;

			myHint.gameObject.SetActive(false);
			
			_punchOnClick.amount = _punchAmount;
		}
	}

	private void HandleOnFocusedSlideChange(PresenterSlideData_v1 newData)
	{
		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.multipleChoice) 
		{
			if (myIndex == 0) 
			{
				_finalText = PresenterController.use.focusedSlide.multiChoiceModeData.answer1;
			} 
			else if (myIndex == 1) 
			{
				_finalText = PresenterController.use.focusedSlide.multiChoiceModeData.answer2;
			}
			else if (myIndex == 2)
			{
				_finalText = PresenterController.use.focusedSlide.multiChoiceModeData.answer3;
			}
			else
			{
				_finalText = string.Empty;
			}

			// The state depends on whether an answer is visible now and whether the slide is
			// multiple choice: shown to shown swaps the text, hidden to shown flips in, shown to
			// not multiple choice flips out, and hidden stays hidden with no tween.
			if(_isShown)
			{
				transitionState = TransitionState.updatingText;
			}
			else
			{
				transitionState = TransitionState.fadingToShown;
			}

		}
		else
		{
			if(_isShown)
			{
				transitionState = TransitionState.fadingToHidden;
			}
			else
			{
				transitionState = TransitionState.fullyHidden;
			}
		}

		if(transitionState != TransitionState.fullyHidden)
		{
			// Falls back to 1 s when there is no focused slide.
			float transTime = 1f;

			if (PresenterController.use != null && PresenterController.use.focusedSlide != null) 
			{
				transTime = PresenterController.use.focusedSlide.transitionTime;
			}

			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 2, "time", transTime, "easetype", iTween.EaseType.easeInOutQuart, "onupdate", "OnTweenUpdate", "oncomplete", "OnTweenFinish"));
		}
	}

	/// <summary>
	/// Applies the focused slide's answer immediately with no tween, snapping visibility, alpha and
	/// collider, then copies the label into the input and updates the hint.
	/// </summary>
	private void SetFromFocusedSlide()
	{
		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.multipleChoice) 
		{
			if (myIndex == 0) 
			{
				myLabel.text = PresenterController.use.focusedSlide.multiChoiceModeData.answer1;
			} 
			else if (myIndex == 1) 
			{
				myLabel.text = PresenterController.use.focusedSlide.multiChoiceModeData.answer2;
			}
			else if (myIndex == 2)
			{
				myLabel.text = PresenterController.use.focusedSlide.multiChoiceModeData.answer3;
			}
			else
			{
				myLabel.text = string.Empty;
			}

			if(!_isShown)
			{
				_isShown = true;
				_myWidget.alpha = 1;
				
				_myWidget.GetComponent<BoxCollider>().enabled = true;
				
				transform.localRotation = Quaternion.identity;
			}

		}
		else
		{
			if(_isShown)
			{
				_isShown = false;
				_myWidget.alpha = 0;
				
				_myWidget.GetComponent<BoxCollider>().enabled = false;
				
				myLabel.text = string.Empty;
			}

		}

		_myInput.value = myLabel.text;
		myHint.TriggerUpdate();
	}


	private void OnSlideUIChange()
	{
		SetFromFocusedSlide();
	}

	private void MultipleChoiceAnswerUpdated()
	{
		SetFromFocusedSlide();
	}

	private void OnTweenUpdate(float val)
	{
		float trueVal = val;
		float fromAlpha = 1f;
		float toAlpha = 0f;
		Quaternion fromRot = Quaternion.identity;
		Quaternion toRot = Quaternion.AngleAxis (90, new Vector3(1, 0, 0));
		
		// Values 0 to 1 are the out phase, rotating from upright to 90 degrees about X while
		// fading from 1 to 0; for fadingToShown both ends are the hidden pose, so the answer stays
		// hidden.
		if(val < 1)
		{
			if(transitionState == TransitionState.fadingToShown)
			{
				fromAlpha = 0;
				fromRot = toRot;
			}
		}
		else
		{
			// Values 1 to 2 are the in phase, remapped to 0 to 1: the answer rotates in from -90
			// degrees to upright and fades up to 1, and the text is swapped while it is still
			// edge-on and transparent. For example, val 1.5 gives trueVal 0.5, halfway up with
			// alpha 0.5.
			trueVal = (val - 1);
			fromAlpha = 0;
			toAlpha = 1f;
			fromRot = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
			toRot = Quaternion.identity;

			if(transitionState == TransitionState.fadingToShown && !_isShown)
			{
				_isShown = true;
			}

			if(transitionState == TransitionState.fadingToHidden)
			{
				// fadingToHidden keeps both ends at the hidden pose, so the answer stays out of
				// view.
				toRot = fromRot;
				toAlpha = fromAlpha;

				_isShown = false;
			}
			
			myLabel.text = _finalText;
		}
		
		transform.localRotation = Quaternion.Slerp(fromRot, toRot, trueVal);
		_myWidget.alpha = Mathf.Lerp(fromAlpha, toAlpha, trueVal);
	}
	
	/// <summary>
	/// Snaps to the end pose of the transition: the hidden states leave the answer rotated -90
	/// degrees, transparent and without a collider; the others leave it upright, opaque and
	/// clickable.
	/// </summary>
	private void OnTweenFinish()
	{
		if(transitionState == TransitionState.fadingToHidden || transitionState == TransitionState.fullyHidden)
		{
			transform.localRotation = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
			myLabel.text = _finalText;
			_myWidget.alpha = 0;
			_myWidget.GetComponent<BoxCollider>().enabled = false;
			_isShown = false;
			return;
		}

		transform.localRotation = Quaternion.identity;
		myLabel.text = _finalText;
		_myWidget.alpha = 1;
		_myWidget.GetComponent<BoxCollider>().enabled = true;
		_isShown = true;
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
