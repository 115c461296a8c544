/*
 * Runs the object-pick exercise: a lazily created singleton listens for anatomy and landmark click
 * notifications only while the focused slide is in objectPick mode. Each focus change re-checks
 * the slide, dropping both observers and re-adding them when the mode applies. A click on a listed
 * correct object or landmark scores as correct and completes the slide, unless its score keeper
 * already reports completion; other clicks score as incorrect.
 */
using UnityEngine;
using PelteTo;

public class ObjectPickModeController : PresenterModeController_Base {
	private static ObjectPickModeController _use;
	/// <summary>
	/// Logs an error and returns null when Init cannot create the instance, so callers must handle
	/// null.
	/// </summary>
	public static ObjectPickModeController use {
		get {
			if (_use == null) {
                if (!Init()) {
				    Debug.LogError("Failed to init ObjectPickModeController");
				    return null;
                }
			}
			return _use;
		}
	}

    /// <summary>
    /// Returns false without creating anything while Controller.rootGO is null, so later calls
    /// retry; after success it reuses the same instance.
    /// </summary>
    public static bool Init() {
        if (_use == null) {
            if (Controller.rootGO == null) {
                return false;
            }

		    _use = new GameObject("_objectPickModeController") { transform = { parent = Controller.rootGO.transform } }.AddComponent<ObjectPickModeController>();
        }
        return true;
    }

    public override void HandleOnFocusedSlideChange (PresenterSlideData_v1 newSlide) {
        base.HandleOnFocusedSlideChange(newSlide);

        CheckFocusedSlide();
    }
	
    void ClickOnLandmark(Notification n) {
        GameObject clickedObject = n.sender.gameObject;

        Landmark lm = clickedObject.gameObject.GetComponent<Landmark>();

        if (lm != null) {
            foreach (LandmarkData d in PresenterController.use.focusedSlide.pickModeData.correctLandmarks) {
                // A landmark counts only when both its frame and parent ID match one entry.
                if (d.frame == lm.frame && d.parentObjectID == lm.parentID) {
                    // already complete, don't click again.
                    PresenterSlide_ScoreKeeper sk = PresenterController.use.focusedSlide.GetComponent<PresenterSlide_ScoreKeeper>();
                    if (sk.completed == true) {
                        return;
                    }

                    HandleCorrect();
                    HandleComplete();
                    return;
                }
            }
        }

        // Reached for non-landmark objects and for landmarks that match no entry.
        HandleIncorrect();
    }

	void ClickOnAnatomy(Notification n) {
        GameObject clickedObject = n.sender.gameObject;

        SceneObject so = clickedObject.gameObject.GetComponent<SceneObject>();

        if (so != null && PresenterController.use.focusedSlide.pickModeData.correctObjectIDs.Contains(so.myID)) {
            // already complete, don't click again.
            PresenterSlide_ScoreKeeper sk = PresenterController.use.focusedSlide.GetComponent<PresenterSlide_ScoreKeeper>();
            if (sk.completed == true) {
                return;
            }

            HandleCorrect();
            HandleComplete();
        } else {
            HandleIncorrect();
        }
	}

	void CheckFocusedSlide() {
		// Removing first keeps observers from being added twice across focus changes, and leaves
		// them off when the new slide is not objectPick.
		NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnAnatomy");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnLandmark");

		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.objectPick) {
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnAnatomy");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnLandmark");
		}
	}
}
