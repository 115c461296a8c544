/*
 * Controller for one slide's editor panel. It wraps the sibling PresenterSlide and exposes its
 * title, text, url, label flag and mode as properties. OnChange is raised whenever one of these,
 * or showDetail, actually changes. Child widgets find it with FindInParents and subscribe in their
 * own Start. They then write back through these properties, so one edit redraws every subscriber.
 * The controller also resizes the panel on focus changes, plays a short confirmation after Apply,
 * and exposes transition progress through transitionValue.
 */
using UnityEngine;
using System.Collections;

using ObvoRa;

using PelteTo;


public class SlideUI_ManageUI : MonoBehaviour {

	public UILabel titleBarLbl;
	public UIButton downButton;
	public UIButton trashcan;
	public UILabel storeCurrentView;
	public UILabel storeCurrentViewFeedback;

	/// <summary>
	/// Raised only by the setters below on a real change, and by Start, ClickOnApply and
	/// TriggerOnChange.
	/// </summary>
	public event System.Action OnChange;

	bool _showDetails = false;
	[HideInInspector]
	public PresenterSlide mySlide;
	UI_List_DynamicSize _myListController;
	UIWidget _myWidget;
	PresenterSlide_ScoreKeeper _scoreKeeper;

public bool showDetail {
	
	get { return _showDetails; }
	set { 
		// Assigning the current value does nothing, so listeners run only on a real change.
		if(_showDetails != value) {
			_showDetails = value;
			if(OnChange != null) {
				OnChange();
			}
		}
	}
	
}



public string title {
	get { return mySlide.title; }
	set { 
		if(value != mySlide.title) {
			// Title, text and url register an undo snapshot of the slide before overwriting the
			// value; labelsAreEnabled and mode register none.
			PresenterSlide_Undo undo = new PresenterSlide_Undo(mySlide);
			undo.RegisterUndo();

			mySlide.title = value; 
			if(OnChange != null) {
				OnChange();
			}
		}
	}
}

public string text {
	get { return mySlide.text; }
	set {
		if(value != mySlide.text) {
			PresenterSlide_Undo undo = new PresenterSlide_Undo(mySlide);
			undo.RegisterUndo();

			mySlide.text = value; 
			if(OnChange != null) {
				OnChange();
			}
		}
	}
}

public string url {
	get { return mySlide.url; }
	set {
		if(value != mySlide.url) {
			PresenterSlide_Undo undo = new PresenterSlide_Undo(mySlide);
			undo.RegisterUndo();

			mySlide.url = value; 
			if(OnChange != null) {
				OnChange();
			}
		}
	}
}

public bool labelsAreEnabled {
	get { return mySlide.labelsAreEnabled; }
	set { 
		if(value != mySlide.labelsAreEnabled) {
			mySlide.labelsAreEnabled = value; 
			if(OnChange != null) {
				OnChange();
			}
		}
	}
}

public void ClickOnDelete() {
	// This only posts RemoveSlide with the slide's data; whoever observes that notification
	// performs the removal.
	NotificationCenter.DefaultCenter().PostNotification(this, "RemoveSlide", mySlide.myData); 
}


public void ClickOnApply() {
	mySlide.ApplyStateToSlide(); 
	StartCoroutine(HandleApplyFeedbcack());
	if(OnChange != null) {
		OnChange();
	}

}

/// <summary>
/// Hides the store-view label and shows the feedback label at full alpha for about 0.25 s. It then
/// fades the label to 0 over 0.75 s along an ease-in-out curve and swaps the labels back. Example:
/// at currentTime 0.375 the curve gives 0.5, so the alpha is 0.5.
/// </summary>
IEnumerator HandleApplyFeedbcack() {

	storeCurrentViewFeedback.alpha = 1.0f;
	storeCurrentView.enabled = false;
	storeCurrentViewFeedback.enabled = true;

	AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	float endTime = 0.75f;

	float currentTime = 0;

	while(currentTime <= 0.25f) {
		yield return null;
		currentTime += Time.deltaTime;
	}

	currentTime = 0;

	while(currentTime <= endTime) {

		storeCurrentViewFeedback.alpha = 1-curve.Evaluate(currentTime/endTime);
		currentTime += Time.deltaTime;
		yield return null;
	}

	storeCurrentViewFeedback.alpha = 0;
	storeCurrentView.enabled = true;
	storeCurrentViewFeedback.enabled = false;

}

/// <summary>
/// Unlike the setters, this also posts OnSlideUIChange and OnSlideDescriptionUpdate for observers
/// outside this panel.
/// </summary>
public void TriggerOnChange() {
	if(OnChange != null) {
		OnChange();
	}

	NotificationCenter.DefaultCenter().PostNotification(this, "OnSlideUIChange");
	NotificationCenter.DefaultCenter().PostNotification(this, "OnSlideDescriptionUpdate");
}

public ObvoRa.PresenterSlide.Mode mode {
	get { return mySlide.mode; }
	set { 
		if(value != mySlide.mode) {
			mySlide.mode = value; 
			if(OnChange != null) {
				OnChange();
			}
		}
	}
}

void SetToSlide(Notification n) {

	PresenterSlideData_v1 updatedSlide = (PresenterSlideData_v1)n.data;
	// A notification for this slide starts the feedback if none is running. Any notification
	// during a running transition, including one for this slide, ends it at once.
	bool isCurrent = updatedSlide.guid.CompareTo(mySlide.guid) == 0 ? true : false;

	if(isCurrent && !mIsTransitioning) {
		StartCoroutine(ShowTransitionFeedback());
	} else if(mIsTransitioning) {
		FinishTransition();
	}
	
}

bool mIsTransitioning = false;
BoxCollider myCollider;
/// <summary>
/// -1 means no transition is running; otherwise it is the elapsed fraction, from 0 toward 1.
/// </summary>
float _transitionValue = -1;

public float transitionValue {
	get { return _transitionValue; }
}

IEnumerator ShowTransitionFeedback() {

	mIsTransitioning = true;
	float transitionTime = mySlide.transitionTime;
	float passedtime = 0;
	_transitionValue = 0;

	SendMessage("OnHover", false);

	// The loop exits early when FinishTransition clears mIsTransitioning. Example: with
	// transitionTime 2, the value is about 0.5 after 1 s. It uses NGUI's RealTime, so time scaling
	// does not affect the transition.
	while(passedtime < transitionTime) {
		if(!mIsTransitioning) {
			yield break;
		}
		float percent = (passedtime/transitionTime);
		_transitionValue = percent;
		passedtime += RealTime.deltaTime; 
		yield return null;	
	}

	FinishTransition();
}

void FinishTransition() {

	mIsTransitioning = false;
	_transitionValue = -1;

	// The collider is re-enabled only in editor mode.
	if(ViewerEditorController.use.isInEditorMode) {
		myCollider.enabled = true;
	}

}

bool _panelIsExtended = true;

void Start() {

	myCollider = GetComponent<BoxCollider>();
	mySlide = GetComponent<PresenterSlide>();
	_myWidget = GetComponent<UIWidget>();
	_myListController = NGUITools.FindInParents<UI_List_DynamicSize>(gameObject);
	_scoreKeeper = GetComponent<PresenterSlide_ScoreKeeper>();

		storeCurrentView.enabled = true;
	storeCurrentViewFeedback.enabled = false;

	NestedExpando ex = GetComponent<NestedExpando>();
	ex.OnUpdateList += HandleOnExpansionChange;
	PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;

	Invoke("UpdateFocusState", 0.1f);

	// The panel's own handler is subscribed here and the event is raised once, so the title bar
	// reflects the slide at start. Components that subscribed earlier in their own Start also
	// receive this call.
	OnChange += HandleOnChange;
	OnChange();

}

void OnDestroy() {
	
	if(PresenterController.use != null) {
		PresenterController.use.OnFocusedSlideChange -= HandleOnFocusedSlideChange;
	}
	
}

void HandleOnFocusedSlideChange(PresenterSlideData_v1 focusedSlide) {
	
	// Any focus change collapses the details. If this slide becomes focused while in snapshot
	// mode, its score keeper is marked completed after 1 s.
	showDetail = false;
	UpdateFocusState();
	if(PresenterController.use.focusedSlide == mySlide && mode == PresenterSlide.Mode.snapshot) {
		Invoke("SetScoreKeeperComplete", 1.0f);
	}

}

void SetScoreKeeperComplete() {
	_scoreKeeper.completed = true;
}

void HandleOnExpansionChange() {
	
	if(_myListController != null) {
		_myListController.Reposition();
	}

}

void HandleOnChange() {

	titleBarLbl.text = title;
	NotificationCenter.DefaultCenter().PostNotification(this, "OnSlideUIChange");

}


void UpdateFocusState() {

	// The panel goes to width 200 with an enabled down button when this slide is focused, or when
	// nothing is focused and this slide was the last one focused. Otherwise it goes to width 160
	// with the button disabled.
	if(PresenterController.use != null && PresenterController.use.focusedSlide != null && object.Equals(PresenterController.use.focusedSlide.guid, mySlide.guid)) {
		TweenWidth.Begin(_myWidget, 0.5f, 200);
		downButton.isEnabled = true;
		downButton.UpdateColor(true);
		
	}  else if(PresenterController.use != null && PresenterController.use.focusedSlide == null && object.Equals(PresenterController.use.lastFocusedSlideGuid, mySlide.guid)) {
		TweenWidth.Begin(_myWidget, 0.5f,  200);
		downButton.isEnabled = true;
		downButton.UpdateColor(true);
		

	} else {
		TweenWidth.Begin(_myWidget, 0.5f, 160);
		downButton.isEnabled = false;
		downButton.UpdateColor(false);
		


	}

}


}
