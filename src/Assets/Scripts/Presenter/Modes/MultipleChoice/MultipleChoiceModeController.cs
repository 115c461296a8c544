/*
 * Runs the multiple-choice exercise. The answer-click observer is registered only while the
 * focused slide is in multiple-choice mode, and each click compares the index it sends with the
 * slide's correct index.
 */
using UnityEngine;
using PelteTo;

public class MultipleChoiceModeController : PresenterModeController_Base {
	private static MultipleChoiceModeController _use;
	/// <summary>
	/// Lazy singleton created by Init on first read; it yields null while the root object is
	/// missing.
	/// </summary>
	public static MultipleChoiceModeController use {
		get {
			if (_use == null) {

                if (!Init()) {
				    Debug.LogError("Failed to init MultipleChoiceModeController");
				    return null;
                }
			}
			return _use;
		}
	}

    public static bool Init() {
        if (_use == null) {
            if (Controller.rootGO == null) {
                return false;
            }

		    _use = new GameObject("_multipleChoiceModeController") { transform = { parent = Controller.rootGO.transform } }.AddComponent<MultipleChoiceModeController>();
        }
        return true;
    }

	public override void HandleOnFocusedSlideChange (PresenterSlideData_v1 newSlide) {
		base.HandleOnFocusedSlideChange(newSlide);

		CheckFocusedSlide();
	}

	void CheckFocusedSlide() {
		// The observer is removed first so that it is re-added only for a multiple-choice slide.
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnMultipleChoiceAnswer");

		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.multipleChoice) {
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnMultipleChoiceAnswer");
		}
	}

	void ClickOnMultipleChoiceAnswer(Notification n) {
		// The notification data must be the boxed int index of the clicked answer. A right answer
		// scores and completes the slide at once.
		int index = (int)n.data;

		// already complete, don't click again.
		PresenterSlide_ScoreKeeper sk = PresenterController.use.focusedSlide.GetComponent<PresenterSlide_ScoreKeeper>();
		if (sk.completed == true) {
			return;
		}

		if (index == PresenterController.use.focusedSlide.multiChoiceModeData.correctAnswerIndex) {
			HandleCorrect();
			HandleComplete();
		} else {
			HandleIncorrect();
		}
	}
}
