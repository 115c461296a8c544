/*
 * Mode selector row. Its click handlers set the manager's mode. On each change, it maps the mode
 * to a button index, disables the selected button's buttons, re-enables the others, and slides the
 * indicator under the selected one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlideUI_Mode : MonoBehaviour {

	public Transform indicator;
	public List<UIButton> buttons = new List<UIButton>();

	SlideUI_ManageUI _myManager;
	/// <summary>
	/// Defaults to 0, the snapshot index, so a slide starting in snapshot mode skips the initial
	/// placement in Start.
	/// </summary>
	int _currentIndex;

	public void ClickOnSnapshot() {
		_myManager.mode = ObvoRa.PresenterSlide.Mode.snapshot;
	}

	public void ClickOnLabelMatch() {
		_myManager.mode = ObvoRa.PresenterSlide.Mode.labelMatch;
	}

	public void ClickOnAssembly() {
		_myManager.mode = ObvoRa.PresenterSlide.Mode.assembly;
	}

	public void ClickOnObjectPick() {
		_myManager.mode = ObvoRa.PresenterSlide.Mode.objectPick;
	}

	public void ClickOnMultipleChoice() {
		_myManager.mode = ObvoRa.PresenterSlide.Mode.multipleChoice;
	}

	void HandleOnChange() {

		int newIndex = GetIndex(_myManager.mode);
		// Redundant change events, such as title edits, return here without touching the buttons.
		if(newIndex == _currentIndex) {
			return;
		}

		_currentIndex = newIndex;
		SetToCurrentIndex(true);

	}

	void Start() {

		_myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
		_myManager.OnChange += HandleOnChange;

		int newIndex = GetIndex(_myManager.mode);
		if(newIndex != _currentIndex) {
			_currentIndex = newIndex;
			// Initial placement is delayed 0.1 s and snaps without animation through the
			// parameterless overload.
			Invoke("SetToCurrentIndex", 0.1f);
		}
		
	}

	void SetToCurrentIndex(bool smooth) {

		for(int i = 0; i < buttons.Count; i++) {
			UIButton button = buttons[i];
			if(i == _currentIndex) {
				button.gameObject.GetComponent<SetAllButtonsEnabledState>().SetButtonsEnabled(false);

				Vector3 pos = indicator.localPosition;
				// Only x is copied, so the indicator keeps its own y and z.
				pos.x = button.transform.localPosition.x;
				if(smooth) {
					iTween.MoveTo(indicator.gameObject, iTween.Hash("position", pos, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeInOutQuart));
				} else {
					indicator.localPosition = pos;
				}
			} else {
				button.gameObject.GetComponent<SetAllButtonsEnabledState>().SetButtonsEnabled(true);
			}

			// Colors update instantly on the non-animated path; on the animated path the instant
			// flag is false.
			button.UpdateColor(!smooth);
		}

	}

	void SetToCurrentIndex() {
	
		SetToCurrentIndex(false);

	}

	int GetIndex(ObvoRa.PresenterSlide.Mode mode) {
		if(mode == ObvoRa.PresenterSlide.Mode.snapshot) {
			return 0;
		}

		if(mode == ObvoRa.PresenterSlide.Mode.labelMatch) {
			return 1;
		}

		if(mode == ObvoRa.PresenterSlide.Mode.assembly) {
			return 2;
		}

		if(mode == ObvoRa.PresenterSlide.Mode.objectPick) {
			return 3;
		}

		if(mode == ObvoRa.PresenterSlide.Mode.multipleChoice) {
			return 4;
		}

		// Unknown modes fall back to index 0.
		return 0;
	}

}
