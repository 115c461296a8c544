/*
 * Runs the label-match exercise. The slide's match entries appear as drop labels in DropLabelGrid,
 * and dropping one on the right anatomy part or landmark removes it, until no label with a target
 * remains. On a focus change the grid is rebuilt halfway through the slide transition, and on
 * slide UI changes any missing labels are added. While allowPickForSetup is on, clicks on anatomy
 * or landmarks create new entries in both the grid and the focused slide's data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelteTo;

public class LabelDropModeController : PresenterModeController_Base {
	private static LabelDropModeController _use;
	/// <summary>
	/// Lazy singleton: the first read creates it through Init, and it yields null while the root
	/// object is missing.
	/// </summary>
	public static LabelDropModeController use {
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

		    _use = new GameObject("_labelDropModeController") { transform = { parent = Controller.rootGO.transform } }.AddComponent<LabelDropModeController>();
        }
        return true;
    }

    private bool _allowPickForSetup;
    /// <summary>
    /// Setting a new value toggles the click observers that create entries; setting the same value
    /// does nothing.
    /// </summary>
    public bool allowPickForSetup {
        get {
            return _allowPickForSetup;
        }
        set {
            if (_allowPickForSetup != value) {
                _allowPickForSetup = value;
                SetupPickListeners();
            }
        }
    }

    /// <summary>
    /// True from the start of a DoAddNewLabelMatch run until one frame after its label is added.
    /// </summary>
    bool currentlyAdding = false;

    /// <summary>
    /// Judges the drop target from UICamera.lastHit, and checks a scene object before a landmark on
    /// the same transform. If nothing is hit or the target is wrong, the grid is laid out again,
    /// which moves the label back to its slot, and the method returns false.
    /// </summary>
    public bool CheckLabelDrop(DropLabel dropLabel) {
        LabelMatchModeData.MatchData data = dropLabel.myData;

        SceneObject sceneObject = null;
        Landmark lm = null;
        if (UICamera.lastHit.transform != null) {
            sceneObject = UICamera.lastHit.transform.GetComponent<SceneObject>();
            lm = UICamera.lastHit.transform.GetComponent<Landmark>();
        }

        if (sceneObject == null && lm == null) {
            DropLabelGrid.use.UpdateGrid();
            return false;
        }

		bool correct = false;

		if (sceneObject != null) {
	        // An object also counts when any listed correct object carries a Label whose default
	        // text equals this object's, ignoring case and surrounding spaces; for example, 'Femur
	        // ' matches 'femur'.
	        foreach (string id in data.correctObjectIDs) {
	            if (id == sceneObject.myID) {
	                correct = true;
	                break;
	            } else {
	                GameObject gh = SceneObjectController.use.GetGOByID(id);
	                if (gh != null) {
	                    Label label = sceneObject.GetComponent<Label>();
	                    Label dataLabel = gh.GetComponent<Label>();
	                    if (label != null && dataLabel != null && label.defaultLabel.ToLower().Trim() == dataLabel.defaultLabel.ToLower().Trim()) {
	                        correct = true;
	                        break;
	                    }
	                }
	            }
	        }
	    } else if (lm != null) {
	    	foreach (LandmarkData d in data.correctLandmarks) {
	    		// Landmarks must match on both frame and parent object ID.
	    		if (d.frame == lm.frame && d.parentObjectID == lm.parentID) {
	    			correct = true;
	    			break;
	    		}
	    	}
	    }

        if (!correct) {
            HandleIncorrect();
            DropLabelGrid.use.UpdateGrid();
            return false;
        }

        HandleCorrect();

        // Other labels with no correct objects or landmarks, such as false answers, do not keep
        // the exercise open.
        bool allDone = true;
        foreach (GameObject obj in DropLabelGrid.use.dropLabels) {
            DropLabel ll = obj.GetComponent<DropLabel>();
            if (ll != dropLabel) {
                if (ll.myData.correctLandmarks.Count > 0 || ll.myData.correctObjectIDs.Count > 0) {
                    allDone = false;
                    break;
                }
            }
        }

        // On the last real match the whole grid is cleared; otherwise only this label leaves the
        // layout and fades.
        if (allDone) {
            DropLabelGrid.use.ClearGrid();
            HandleComplete();
        } else {
            DropLabelGrid.use.RemoveDropLabel(dropLabel.gameObject);
            dropLabel.FadeOut();
        }

        return true;
	}

	public override void Start() {
		base.Start();
		NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideUIChange");
        PresenterController.use.OnFocusedSlideChange += new System.Action<PresenterSlideData_v1>(HandleOnFocusedSlideChange);
    }

    /// <summary>
    /// A false answer has no correct targets, so it can never be placed right and never blocks
    /// completion.
    /// </summary>
    public void Setup_AddFalseAnswer() {
        if (PresenterController.use == null || PresenterController.use.focusedSlide == null) {
            return;
        }

        LabelMatchModeData.MatchData data = new LabelMatchModeData.MatchData();
        data.label = "False Answer";

        DropLabelGrid.use.AddDropLabel(data);

        PresenterController.use.focusedSlide.labelMatchModeData.data.Add(data);
    }

	/// <summary>
	/// Only adds labels for entries not yet shown; on a slide in any other mode the grid is
	/// emptied.
	/// </summary>
	void OnSlideUIChange() {
		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.labelMatch) {
			DropLabelGrid.use.VerifyList(PresenterController.use.focusedSlide.labelMatchModeData.data);
		} else {
			DropLabelGrid.use.ClearGrid();
		}
	}

	/// <summary>
	/// The grid empties at once and is filled again after half the slide's transition time, for
	/// example 1 second for a 2-second transition.
	/// </summary>
	void HandleOnFocusedSlideChange(PresenterSlideData_v1 obj) {
		DropLabelGrid.use.ClearGrid();

		if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.labelMatch) {
			this.Invoke("MakeLabels", 0.5f * PresenterController.use.focusedSlide.transitionTime);
		}
	}
    void MakeLabels() {
        // Clears the grid again so it ends up holding only the slide's entries, whatever was added
        // during the delay.
        DropLabelGrid.use.ClearGrid();
        DropLabelGrid.use.AddDropLabels(PresenterController.use.focusedSlide.labelMatchModeData.data);
    }

    void SetupPickListeners() {
        if (_allowPickForSetup) {
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnAnatomy");
            NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnLandmark");
        } else {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnAnatomy");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickOnLandmark");
        }
    }

	void ClickOnLandmark(Notification n) {
		if (PresenterController.use == null || PresenterController.use.focusedSlide == null) {
            return;
        }

		// The notification sender is taken as the clicked landmark.
		GameObject clickedObject = n.sender.gameObject;

		Landmark lm = clickedObject.gameObject.GetComponent<Landmark>();

		if (lm != null) {
			LabelMatchModeData.MatchData matchData = new LabelMatchModeData.MatchData();
			matchData.label = lm.label;
			matchData.correctLandmarks.Add(lm.myData);
			
			DropLabelGrid.use.AddDropLabel(matchData);
			PresenterController.use.focusedSlide.labelMatchModeData.data.Add(matchData);
		}
	}
    /// <summary>
    /// Builds one entry for the clicked object and every object linked to it, adding each
    /// scene-object ID once. The label text is the Label's text, or the object's name when there is
    /// no Label.
    /// </summary>
    void ClickOnAnatomy(Notification n) {
        if (PresenterController.use == null || PresenterController.use.focusedSlide == null) {
            return;
        }

        GameObject clickedObject = n.sender.gameObject;

        List<GameObject> linkedGOs = PelteTo.LinkedObjectController.use.GetLinkedGOs(clickedObject);
        if (!linkedGOs.Contains(clickedObject)) {
            linkedGOs.Add(clickedObject);
        }

        Label label = clickedObject.GetComponent<Label>();

        LabelMatchModeData.MatchData matchData = new LabelMatchModeData.MatchData();
        matchData.label = label == null ? clickedObject.name : label.label;

        foreach (GameObject hotspot in linkedGOs) {
            SceneObject so = hotspot.gameObject.GetComponent<SceneObject>();
            if (so != null && !matchData.correctObjectIDs.Contains(so.myID)) {
                matchData.correctObjectIDs.Add(so.myID);
            }
        }

        // Nothing is added when no linked object has a SceneObject, or when a grid label's UIInput
        // already shows the same text, ignoring case and spaces.
        if (matchData.correctObjectIDs.Count > 0) {
            foreach (GameObject obj in DropLabelGrid.use.dropLabels) {
                UIInput o = obj.GetComponent<UIInput>();
                if (o != null && o.value.ToLower().Trim() == matchData.label.ToLower().Trim()) {
                    Debug.LogWarning("Trying to add a label drop item that already exists");
                    return;
                }
            }

            Debug.Log("Adding at time: " + Time.time + "... Label drop grid count: " + DropLabelGrid.use.dropLabels.Count);

            StartCoroutine(DoAddNewLabelMatch(matchData));
            
        }
    }

    /// <summary>
    /// A request made while another is pending is dropped, not queued. The add waits one frame, and
    /// the flag clears one frame after it.
    /// </summary>
    IEnumerator DoAddNewLabelMatch(LabelMatchModeData.MatchData data) {
        if (currentlyAdding) {
            Debug.Log("Already adding a new label match this frame");
            yield break;
        }
        currentlyAdding = true;
        yield return null;

        DropLabelGrid.use.AddDropLabel(data);
        PresenterController.use.focusedSlide.labelMatchModeData.data.Add(data);
        yield return null;
        currentlyAdding = false;
    }
}
