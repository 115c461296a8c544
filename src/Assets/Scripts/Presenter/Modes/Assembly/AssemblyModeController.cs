/*
 * Runs the assembly exercise on presenter slides, where the learner peels a part away and must
 * drop it back onto its own place. The slide data lists groups of linked scene-object IDs. While
 * editing, UpdateSlideData rebuilds those groups from the slide's visible objects, and
 * SetTargetListToFocusedSlide keeps one spawned target per group in step with them. Targets enter
 * _objectsToAssemble through RegisterAssemblyObject. Outside editing, peel notifications are
 * observed: OnPeelStart finds the target being peeled, and OnPeelEnd raycasts the release point to
 * judge it, finishing the slide when no targets remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssemblyModeController : PresenterModeController_Base {
	private static AssemblyModeController _use;
	/// <summary>
	/// Lazy singleton: the first read creates the controller through Init, and it yields null while
	/// the root object does not exist yet.
	/// </summary>
	public static AssemblyModeController use {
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
    /// <summary>
    /// Returns false only when the controller is absent and cannot be created because
    /// Controller.rootGO is null; once created, later calls just return true.
    /// </summary>
    public static bool Init() {
        if (_use == null) {
            if (PelteTo.Controller.rootGO == null) {
                return false;
            }

		    _use = new GameObject("_labelDropModeController") { transform = { parent = PelteTo.Controller.rootGO.transform } }.AddComponent<AssemblyModeController>();
        }
        return true;
    }

    /// <summary>
    /// Set by OnPeelStart and cleared at the end of OnPeelEnd. Null means no tracked peel is in
    /// progress.
    /// </summary>
    private AssemblyObject _assemblyBeingPeeled;

    /// <summary>
    /// Slide UI changes, applied slide state, focus changes and edit-mode changes all feed the sync
    /// and listener logic below.
    /// </summary>
    public override void Start() {
        base.Start();
        NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideUIChange");
        NotificationCenter.DefaultCenter().AddObserver(this, "CurrentStateAppliedToSlide");
        PresenterController.use.OnFocusedSlideChange += new System.Action<PresenterSlideData_v1>(HandleOnFocusedSlideChange);
        PresenterController.use.OnEditingStateChange += new System.Action(HandleOnEditingStateChange);
    }

    /// <summary>
    /// Targets still waiting to be put back. A correctly placed one is removed, and an empty list
    /// marks the slide complete.
    /// </summary>
    private List<AssemblyObject> _objectsToAssemble = new List<AssemblyObject>();
    /// <summary>
    /// Flattens the objects of every target into one list, in target order.
    /// </summary>
    public List<GameObject> GetAssemblyObjects() {
        List<GameObject> ret = new List<GameObject>();
        
        foreach (AssemblyObject obj in _objectsToAssemble) {
            foreach (GameObject subObj in obj._myObjects) {
                ret.Add(subObj);
            }
        }

        return ret;
    }
    public void RegisterAssemblyObject(AssemblyObject assemblyObject) {
        _objectsToAssemble.Add(assemblyObject);
    }
    public void RemoveAssemblyObject(AssemblyObject assemblyObject) {
        _objectsToAssemble.Remove(assemblyObject);
    }

    /// <summary>
    /// The notification data must be the list of peeled objects. The first target that claims them
    /// is tracked; if none does, the later release is ignored.
    /// </summary>
    void OnPeelStart(Notification n) {
        _assemblyBeingPeeled = null;

        List<GameObject> peeledObjects = (List<GameObject>)n.data;
        foreach (AssemblyObject obj in _objectsToAssemble) {
            if (obj.AmIBeingPeeled(peeledObjects)) {
                _assemblyBeingPeeled = obj;
                break;
            }
        }
    }
    void OnPeelEnd() {
        if (_assemblyBeingPeeled == null) {
            return;
        }

        // The release is judged from the last touch point, or from the stylus ray when zSpace is
        // in use.
        Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
        if (PelteTo.zSpaceController.isUsingZSpace) {
            ray = zSpaceStylus.use.stylusRay;
        }

        // Every target is tested, the peeled one included, so this shows whether the release
        // landed on any assembly at all.
        bool isHittingSomething = false;
        foreach (AssemblyObject obj in _objectsToAssemble) {
            if (obj.RaycastMe(ray)) {
                isHittingSomething = true;
            }
        }

        bool didRayHitPeeled = _assemblyBeingPeeled.RaycastMe(ray);
        
        // A hit on the peeled target's own place counts as correct. The target is taken out of the
        // list before StickAndDie, and removing the last one completes the slide.
        if (didRayHitPeeled) {
            HandleCorrect();

            _objectsToAssemble.Remove(_assemblyBeingPeeled);
            _assemblyBeingPeeled.StickAndDie();

            if (_objectsToAssemble.Count == 0) {
                HandleComplete();
            }
        } else {
            // Dropping the part on another target counts as wrong and enlarges the outline of
            // every remaining target. Dropping it on empty space only restores the part, with no
            // error counted.
            if (isHittingSomething) {
                HandleIncorrect();

                foreach (AssemblyObject obj in _objectsToAssemble) {
                    obj.IncreaseOutlineSize();
                }
            }

            _assemblyBeingPeeled.Restore();
        }

        _assemblyBeingPeeled = null;
    }

    private void HandleOnEditingStateChange() {
        UpdateListeners();
    }

    /// <summary>
    /// Rebuilds the groups from scratch. Each visible object in the slide state is grouped with its
    /// linked objects, and every member is marked handled, so a linked object met later is skipped.
    /// Example: with A linked to B, A yields one group holding both IDs and B adds nothing. A
    /// member without a SceneObject adds no ID, yet its group is still added.
    /// </summary>
    private void UpdateSlideData() {
        if (PresenterController.use != null && PresenterController.use.focusedSlide != null) {
            List<GameObject> handledObjects = new List<GameObject>();

            PresenterController.use.focusedSlide.assemblyModeData.details.Clear();
            foreach (PositionAndOrientationData posData in PresenterController.use.focusedSlide.myData.slideState.positionAndOrientations) {
                GameObject go = PelteTo.SceneObjectController.use.GetGOByID(posData.objectID);
                if (go == null) {
                    continue;
                }

                PelteTo.Appearance appearance = PelteTo.AppearanceController.use.GetAppearance(go);
                if (appearance == null) {
                    continue;
                }
                if (appearance.isHidden) {
                    continue;
                }

                if (handledObjects.Contains(go)) {
                    continue;
                }

                List<GameObject> linkedGOs = PelteTo.LinkedObjectController.use.GetLinkedGOs(go);
                // The object itself is added when the linked list lacks it, so an unlinked object
                // forms a group of one.
                if (!linkedGOs.Contains(go)) {
                    linkedGOs.Add(go);
                }

                AssemblyModeData.AssemblyDetails details = new AssemblyModeData.AssemblyDetails();

                foreach (GameObject linkedGO in linkedGOs) {
                    handledObjects.Add(linkedGO);

                    PelteTo.SceneObject soDef = linkedGO.GetComponent<PelteTo.SceneObject>();
                    if (soDef == null) {
                        continue;
                    }
                    details.myIds.Add(soDef.myID);
                }

                PresenterController.use.focusedSlide.assemblyModeData.details.Add(details);
            }
        }
    }

    /// <summary>
    /// Group data is rebuilt only in edit mode; after that, targets and peel listeners follow the
    /// slide.
    /// </summary>
    void OnSlideUIChange() {
        if (PresenterController.use.isEditing) {
            UpdateSlideData();
        }
        SetTargetListToFocusedSlide();
        UpdateListeners();
    }

    void CurrentStateAppliedToSlide() {
        UpdateSlideData();
    }

    void HandleOnFocusedSlideChange(PresenterSlideData_v1 obj) {
        SetTargetListToFocusedSlide();
        UpdateListeners();
    }

    /// <summary>
    /// Peel observers are always removed first and re-added only for an assembly slide outside edit
    /// mode, so entering edit mode or leaving the slide stops peel handling.
    /// </summary>
    void UpdateListeners() {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "OnPeelStart");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "OnPeelEnd");

        if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.assembly && !PresenterController.use.isEditing) {
            NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelStart");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelEnd");
        }
    }

    /// <summary>
    /// Matches existing targets to the slide's groups with IsMyData. Matched targets stay and
    /// unmatched ones die. Each group without a target gets a new one from the AssemblyObjectTarget
    /// resource, placed at the origin of the anatomy root. Any other slide mode removes every
    /// target.
    /// </summary>
    private void SetTargetListToFocusedSlide() {
        if (PresenterController.use != null && PresenterController.use.focusedSlide != null && PresenterController.use.focusedSlide.mode == ObvoRa.PresenterSlide.Mode.assembly ) {
            List<AssemblyModeData.AssemblyDetails> details = PresenterController.use.focusedSlide.assemblyModeData.details;

            // A copy serves as the kill list, so removing matched targets from it leaves
            // _objectsToAssemble intact for the loop that reads it.
            List<AssemblyObject> objectsToDestroy = new List<AssemblyObject>(_objectsToAssemble);
            List<AssemblyModeData.AssemblyDetails> newDetails = new List<AssemblyModeData.AssemblyDetails>();

            foreach (AssemblyModeData.AssemblyDetails detail in details) {
                bool found = false;
                foreach (AssemblyObject obj in _objectsToAssemble) {
                    if (obj.IsMyData(detail)) {
                        objectsToDestroy.Remove(obj);
                        found = true;
                        break;
                    }
                }

                if (!found) {
                    newDetails.Add(detail);
                }
            }

            foreach (AssemblyObject obj in objectsToDestroy) {
                obj.Die();
            }

            foreach (AssemblyModeData.AssemblyDetails detail in newDetails) {
                GameObject temp = Object.Instantiate(Resources.Load<GameObject>("AssemblyObjectTarget")) as GameObject;

                temp.transform.parent = ObvoRa.AnatomyRoot.use.transform;

                temp.transform.localPosition = Vector3.zero;
                temp.transform.localRotation = Quaternion.identity;
                temp.transform.localScale = Vector3.one;

                AssemblyObject o = temp.GetComponent<AssemblyObject>();
                // The new target is not added to _objectsToAssemble here.
                o.assemblyDetails = detail;
            }
        } else {
            // A copy is iterated so the list may change while targets die.
            foreach (AssemblyObject obj in new List<AssemblyObject>(_objectsToAssemble)) {
                obj.Die();
            }
        }
    }
}
