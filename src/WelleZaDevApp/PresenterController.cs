/*
 * Runs the slide deck of a presentation. It keeps a map from each slide's button object to its
 * PresenterSlide and fires events when the list, the focus, the editing state or the permission to
 * advance changes. Slides register themselves from their own Start and unregister in OnDestroy, so
 * the map changes a frame after slides are created or destroyed. Most work goes through
 * NotificationCenter: handlers here create, replace, restore and focus slides by guid, and each
 * slide reacts to "SetToSlide", "RemoveSlide" and "DeleteAllSlides" itself. When the deck is empty
 * and nothing is streaming, a starting slide is made from the current scene state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Collections;

using PelteTo;
using ObvoRa;

public class PresenterController : Controller
{
	/// <summary>
	/// Singleton instance. Awake sets it, and the use getter creates it on demand.
	/// </summary>
	private static PresenterController _use;
	public event Action OnSlideListChange;
	public event Action<PresenterSlideData_v1> OnFocusedSlideChange;
	public event Action OnEditingStateChange;
	public event Action OnAllowNextUpdate;
	
	public GameObject slideButtonPrefab;
	public float defaultSpeed = 0.5f;
	private PresenterSlide _focusedSlide;
	private Guid _lastFocusedSlideGuid = Guid.Empty;
	/// <summary>
	/// Keyed by the slide's GameObject, so the same object cannot be registered twice.
	/// </summary>
	private Dictionary<GameObject, PresenterSlide> slideLookup = new Dictionary<GameObject, PresenterSlide>();
	
	/// <summary>
	/// Filled through SubmitInteractiveVariables while MakeNewSlide is building a slide.
	/// </summary>
	private string interactiveVaraibleString = string.Empty;
	
	private bool _isEditing;
	private GameObject _playPresenterUI;
	
	/// <summary>
	/// Turned off by SetToSlide for slides that still carry legacy assembly or quiz data.
	/// </summary>
	private bool _allowNextSlide = true;
	/// <summary>
	/// Stops Update from starting a second MakeStartingSlide while one is still waiting.
	/// </summary>
	private bool makingStartingSlide;
	
	// getter:
	public static PresenterController use {
		get {
			// Lazily adds the controller to rootGO. It returns null when rootGO is missing, so
			// callers such as PresenterSlide.OnDestroy check for null.
			if (!_use) {
				if (rootGO == null) {
					
					// Probably we are running some backend commandline app and should be using the scene:
					return null;
				}
				
				_use = rootGO.AddComponent<PresenterController>();
			}
			return _use;
		}
	}
	
	public PresenterSlide focusedSlide {
		get {
			return _focusedSlide;
		}
		set {
			_focusedSlide = value;
			// Clearing the focus to null raises no event.
			if (OnFocusedSlideChange != null && _focusedSlide != null) {
				OnFocusedSlideChange(_focusedSlide.myData);
			}
		}
	}
	
	public Guid lastFocusedSlideGuid {
		get {
			Guid returnValue = Guid.Empty;
			
			foreach (PresenterSlide aSlide in slides) {
				if (aSlide.guid.Equals(_lastFocusedSlideGuid)) {
					returnValue = aSlide.guid;
					_focusedSlide = aSlide;
					NotificationCenter.DefaultCenter().PostNotification(this, "FocusedSlideSetFromLastFocusedSlideGuid");
				}
			}
			
			return returnValue;
		}
		set {
			_lastFocusedSlideGuid = value;
		}
	}
	
	public int slideCount {
		get {
			// Counts only registered slides. A slide created this frame is not counted until its
			// Start runs.
			return slideLookup.Count;
		}
	}
	
	public bool isEditing {
		get {
			return _isEditing;
		}
		set {
			if (value == _isEditing) { return; }
			
			_isEditing = value;
			// Leaving edit mode posts the focused slide again, so the scene transitions back to
			// that slide's stored state.
			if (!_isEditing && focusedSlide != null) {
				NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", focusedSlide.myData);
			}
			
			if (OnEditingStateChange != null) {
				OnEditingStateChange();
			}
		}
	}
	
	public PresenterSlide firstSlide {
		get {
			// Returns the slide with the lowest index, or null when there are no slides. On a tie,
			// the first one met in the dictionary is kept because the comparison is strict.
			PresenterSlide nextSlide = null;
			foreach (PresenterSlide aSlide in slideLookup.Values) {
				
				if (nextSlide == null) {
					nextSlide = aSlide;
					continue;
				}
				
				if (aSlide.index < nextSlide.index) {
					nextSlide = aSlide;
				}
			}
			
			return nextSlide;
		}
	}
	
	public PresenterSlide nextSlide {
		get {
			return GetNextSlide(focusedSlide, true);
		}
	}
	
	public PresenterSlide previousSlide {
		get {
			return GetNextSlide(focusedSlide, false);
		}
	}
	
	public PresenterSlide nextIncompleteSlide {
		get {
			return GetNextIncompleteSlide(focusedSlide);
		}
	}
	
	public bool allowNextSlide {
		get {
			return _allowNextSlide;
		}
		set {
			if (value == _allowNextSlide) { return; }
			
			_allowNextSlide = value;
			
			if (OnAllowNextUpdate != null) {
				OnAllowNextUpdate();
			}
		}
	}
	
	public List<PresenterSlide> slides {
		get {
			// Returns a fresh list each call, so callers can iterate it while slides are being
			// removed.
			return new List<PresenterSlide>(slideLookup.Values);
		}
	}
	
	private void Awake()
	{
		_use = this;
		
		NotificationCenter.DefaultCenter().AddObserver(this, "SetSlideList");
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnMakeNewSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "AllSceneObjectsArePresent");
		NotificationCenter.DefaultCenter().AddObserver(this, "WaitSetToSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "SetToSlide");
		NotificationCenter.DefaultCenter().AddObserver(this, "PlayPresenterMode");
		NotificationCenter.DefaultCenter().AddObserver(this, "FocusSlideIsNull");
		NotificationCenter.DefaultCenter().AddObserver(this, "RestoreSlideState");
		
		// Autoplay lives on the same object as the controller.
		gameObject.AddComponent<Presenter_AutoPlay>();
	}
	
	private void Start()
	{
		ObjectPickModeController.Init();
		MultipleChoiceModeController.Init();
		LabelDropModeController.Init();
		AssemblyModeController.Init();
		
		// Calling the handler right away picks up the current viewer or editor mode without
		// waiting for a change.
		ViewerEditorController.use.OnChange +=HandleOnViewEditChange;
		HandleOnViewEditChange();
	}
	
	private void Update()
	{
		// Runs every frame. The flag keeps the coroutine from being started again during its
		// waits.
		if (slides.Count == 0 && !CollectionManager.use.isStreaming && !makingStartingSlide) {
			StartCoroutine(MakeStartingSlide());
		}
	}
	
	private IEnumerator MakeStartingSlide()
	{
		Debug.Log("Making the starting slide");
		
		makingStartingSlide = true;
		
		// Waits 2 s for AnatomyTV and 0.1 s otherwise before checking again.
		if (ProductManager.use.product == ProductManager.Product.AnatomyTV) {
			
			// This delay is mainly so there is time for the SL audio story to load and start playing.
			// It could easily be be lower if we moved the setting of the audio until animation started
			yield return new WaitForSeconds(2.0f);
		}
		else {
			yield return new WaitForSeconds(0.1f);
		}
		
		// Checks again after the wait, since slides or streaming may have arrived in the meantime.
		if (slides.Count == 0 && !CollectionManager.use.isStreaming) {
			MakeNewSlide(0);
		}
		
		yield return new WaitForSeconds(0.5f);
		// "ClickOnStartOver" is posted even when no slide was made here.
		NotificationCenter.DefaultCenter().PostNotification(this, "ClickOnStartOver");
		
		makingStartingSlide = false;
	}
	
	/// <summary>
	/// Stores the string that MakeNewSlide reads right after it posts
	/// "SubmitVariablesForPresentationSlide".
	/// </summary>
	public void SubmitInteractiveVariables(string varaibles)
	{
		interactiveVaraibleString = varaibles;
	}
	
	public void Register(PresenterSlide slide, GameObject go)
	{
		// Dictionary.Add throws if this GameObject is already registered.
		slideLookup.Add(go, slide);
		
		if (OnSlideListChange != null) {
			OnSlideListChange();
		}
	}
	
	public void UnRegister(GameObject go)
	{
		// Removing a key that is not present does nothing, but listeners are still told the list
		// changed.
		slideLookup.Remove(go);
		
		if (OnSlideListChange != null) {
			OnSlideListChange();
		}
	}
	
	// Accessing functions:
	public PresenterSlide GetSlideFromData(PresenterSlideData_v1 slideData)
	{
		foreach (PresenterSlide aSlide in slideLookup.Values) {
			// Linear search by guid. It returns null when no registered slide matches.
			if (slideData.guid.CompareTo(aSlide.guid) == 0) {
				return aSlide;
			}
		}
		
		return null;
	}
	
	public List<PresenterSlideData_v1> GetAllSlideData()
	{
		List<PresenterSlideData_v1> returnList = new List<PresenterSlideData_v1>();
		foreach (PresenterSlide aSlide in slideLookup.Values) {
			returnList.Add(aSlide.myData);
		}
		
		return returnList;
	}
	
	public void ClearSlides(bool storeUndo, bool keepFocusedSlide)
	{
		if (storeUndo) {
			// The undo captures every slide's data before any removal is posted.
			Presenter_UndoClearSlides undoClearSlides = new Presenter_UndoClearSlides(GetAllSlideData());
			undoClearSlides.RegisterUndo();
		}
		
		if (keepFocusedSlide) {
			// Slides are not removed here. Each slide handles "RemoveSlide" for its own guid by
			// destroying itself, and it unregisters later in OnDestroy.
			List<PresenterSlideData_v1> slidesToRemove = new List<PresenterSlideData_v1>();
			foreach (PresenterSlide aSlide in slides) {
				
				if (aSlide != focusedSlide) {
					slidesToRemove.Add(aSlide.myData);
				}
			}
			
			foreach (PresenterSlideData_v1 removeData in slidesToRemove) {
				NotificationCenter.DefaultCenter().PostNotification(this, "RemoveSlide", removeData);
			}
		}
		else {
			// Every slide answers "DeleteAllSlides" by posting a "RemoveSlide" for itself.
			NotificationCenter.DefaultCenter().PostNotification(this, "DeleteAllSlides");
		}
		
		NotificationCenter.DefaultCenter().PostNotification(this, "SlideDescriptionReset");
	}
	
	// Private functions:
	
	private PresenterSlide GetNextSlide(PresenterSlide slide, bool ascending)
	{
		if (slide == null) { return null; }
		int currentIndex = slide.index;
		
		int winningIndexDiff = -1;
		PresenterSlide winningSlide = null;
		foreach (PresenterSlide testSlide in slideLookup.Values) {
			if (ascending) {
				if (testSlide.index <= currentIndex) {
					continue;
				}
			}
			else {
				if (testSlide.index >= currentIndex) {
					continue;
				}
			}
			
			int indexDiff = Mathf.Abs(currentIndex - testSlide.index);
			
			if (winningIndexDiff < 0) {
				winningIndexDiff = indexDiff;
				winningSlide = testSlide;
				continue;
			}
			
			if (indexDiff < winningIndexDiff) {
				winningIndexDiff = indexDiff;
				winningSlide = testSlide;
			}
		}
		
		return winningSlide;
	}
	
	/// <summary>
	/// Prefers the nearest incomplete slide after the current one, then the nearest incomplete
	/// slide anywhere else. Each slide must have a PresenterSlide_ScoreKeeper, and the slide
	/// argument must not be null.
	/// </summary>
	private PresenterSlide GetNextIncompleteSlide(PresenterSlide slide)
	{
		int currentIndex = slide.index;
		
		int winningIndexDiff = -1;
		PresenterSlide winningSlide = null;
		
		PresenterSlide lastIncompleteSlide = null;
		int lastIncompleteIndex = -1;
		
		// This looks for incomplete slides later in the chapter first, then anywhere
		foreach (PresenterSlide testSlide in slideLookup.Values) {
			if (testSlide.index <= currentIndex) {
				continue;
			}
			else {
				
				PresenterSlide_ScoreKeeper scoreKeeper = testSlide.GetComponent<PresenterSlide_ScoreKeeper>();
				if (scoreKeeper.completed) {
					continue;
				}
				
				int indexDiff = Mathf.Abs(currentIndex - testSlide.index);
			
				if (winningIndexDiff < 0) {
					winningIndexDiff = indexDiff;
					winningSlide = testSlide;
					continue;
				}
			
				if (indexDiff < winningIndexDiff) {
					winningIndexDiff = indexDiff;
					winningSlide = testSlide;
				}
			}
		}
		
		if (winningSlide != null) {
			return winningSlide;
		}
		
		// Reached only when the first pass found nothing, so winningIndexDiff is still -1 here.
		// Example: current 2, with slide 0 incomplete and slides 1, 3 and 4 completed, returns
		// slide 0.
		foreach (PresenterSlide testSlide in slideLookup.Values) {
			if (testSlide.index == currentIndex) {
				continue;
			}
			else {
				
				PresenterSlide_ScoreKeeper scoreKeeper = testSlide.GetComponent<PresenterSlide_ScoreKeeper>();
				if (!scoreKeeper.completed) {
					int indexDiff = Mathf.Abs(currentIndex - testSlide.index);
			
					if (winningIndexDiff < 0) {
						winningIndexDiff = indexDiff;
						winningSlide = testSlide;
					}
			
					if (indexDiff < winningIndexDiff) {
						winningIndexDiff = indexDiff;
						winningSlide = testSlide;
					}
				}
				
				// This tracks the highest-index slide other than the current one, whatever its
				// completion. It is what gets returned when every other slide is completed, such
				// as slide 4 in the example above.
				if (testSlide.index > lastIncompleteIndex) {
					lastIncompleteSlide = testSlide;
					lastIncompleteIndex = testSlide.index;
				}
			}
		}
		
		if (winningSlide != null) {
			return winningSlide;
		}
		
		return lastIncompleteSlide;
	}
	
	private PresenterSlide MakeNewSlide()
	{
		// Appends after the existing slides by using the count as the index.
		return MakeNewSlide(slides.Count);
	}
	
	private PresenterSlide MakeNewSlide(int newSlideIndex)
	{
		Debug.Log ("New slide index: " + newSlideIndex);
		
		// Cleared first so a slide whose variables nobody submits gets an empty string, not the
		// previous slide's.
		interactiveVaraibleString = string.Empty;
		NotificationCenter.DefaultCenter().PostNotification(this, "SubmitVariablesForPresentationSlide");
		
		PresenterSlideData_v1 slideData = new PresenterSlideData_v1();
		// The new slide captures the scene as it is now.
		slideData.SetDataToCurrentState();
		// Random hue with full saturation and 0.75 brightness.
		slideData.color = new HSBColor(UnityEngine.Random.Range(0.0f, 1.0f), 1.0f, 0.75f).ToColor();
		slideData.speed = defaultSpeed;
		slideData.index = newSlideIndex;
		slideData.assemblySlide = false;
		slideData.interactionVaraibles = interactiveVaraibleString;
		
		// The returned slide is not registered until its Start runs.
		return MakeSlideFromData(slideData);
	}
	
	private PresenterSlide MakeSlideFromData(PresenterSlideData_v1 psd)
	{
		// Legacy data is converted before the slide is built from it.
		UpdateQuizAndAssemby(psd);
		
		GameObject go = NGUITools.AddChild(Presenter_ManageSlideGrid.use.gameObject, slideButtonPrefab);
		go.transform.localPosition = Presenter_ManageSlideGrid.use.GetNewSlideInitialPosition();
		
		PresenterSlide thisSlide = go.GetComponent<PresenterSlide>();
		// This assignment also sets the grid index and the button colours, which relies on the
		// button that PresenterSlide.Awake looks up.
		thisSlide.myData = psd;
		
		FoldedListItem listItem = go.GetComponent<FoldedListItem>();
		listItem.listIndex = psd.index;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateSlideIndex");
		return thisSlide;
	}
	
	/// <summary>
	/// Converts legacy data into the mode system. The assembly flag becomes assembly mode with one
	/// detail per object position. Quiz entries become label-match data. If both are present, label
	/// match wins because it is applied second.
	/// </summary>
	private void UpdateQuizAndAssemby(PresenterSlideData_v1 psd)
	{
		if (psd.assemblySlide) {
			
#pragma warning disable 612, 618
			psd.assemblySlide = false;
#pragma warning restore 612, 618
			
			psd.labelsAreEnabled = false;
			psd.mode = PresenterSlide.Mode.assembly;
			
			foreach (PositionAndOrientationData abb in psd.slideState.positionAndOrientations)
			{
				AssemblyModeData.AssemblyDetails newDetail = new AssemblyModeData.AssemblyDetails();
				newDetail.myIds.Add(abb.objectID);
				psd.assemblyModeData.details.Add(newDetail);
			}
		}
		
		if (psd.slideState.quizData.Count > 0) {
			psd.labelsAreEnabled = false;
			psd.mode = PresenterSlide.Mode.labelMatch;
			
			foreach (QuizData quizData in psd.slideState.quizData) {
				LabelMatchModeData.MatchData matchData = new LabelMatchModeData.MatchData();
				matchData.correctLandmarks.Add(quizData.landmarkData);
				matchData.label = quizData.buttonText;
				psd.labelMatchModeData.data.Add(matchData);
			}
			// Cleared so the conversion does not run again on the same data.
			psd.slideState.quizData.Clear();
		}
	}

	/// <summary>
	/// Replaces the whole deck. The list passed in is sorted in place by index, so slides are
	/// created in ascending order.
	/// </summary>
	private void SetSlideList(List<PresenterSlideData_v1> newList)
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "DeleteAllSlides");
		
		newList.Sort((PresenterSlideData_v1 x, PresenterSlideData_v1 y) => { return x.index.CompareTo(y.index);});
		
		foreach (PresenterSlideData_v1 psd in newList) {
			MakeSlideFromData(psd);
		}
	}

	private bool CompareIndex(PresenterSlideData_v1 a, PresenterSlideData_v1 b)
	{
		if (a.index > b.index) { return true; }
		return false;
	}
	
	void SetToFirstSlide()
	{
		NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", firstSlide.myData);
	}
	
	// Event Handlers:
	private void ClickOnMakeNewSlide(Notification n)
	{
		// The notification data must be a boxed int.
		int newSlideIndex = (int)n.data;
		focusedSlide = MakeNewSlide(newSlideIndex);
	}
	
	private void SetSlideList(Notification n)
	{
		List<PresenterSlideData_v1> newList = (List<PresenterSlideData_v1>)n.data;
		SetSlideList(newList);
	}
	
	private void AllSceneObjectsArePresent()
	{
		// Bad timing leads to this happening before slides are created, hence race condition of awaken
	}
	
	private void WaitSetToSlide(Notification n)
	{
		PresenterSlide slide = (PresenterSlide)n.data;
		
		// This routine waits so there is time to update the FirstPerson View, the messanger's system is
		// too fast for NGUI to catch up with.
		
		StartCoroutine(DoWaitSetToSlide(slide));
	}
	
	/// <summary>
	/// Checks again after the delay, because the slide may have been destroyed or unregistered in
	/// the meantime.
	/// </summary>
	private IEnumerator DoWaitSetToSlide(PresenterSlide slide)
	{
		float trasitionTime = 0.5f;
		yield return new WaitForSeconds(trasitionTime);
		
		if (slide != null && slides.Contains(slide)) {
			NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", slide.myData);
		}
	}

	private void SetToSlide(Notification n)
	{
		PresenterSlideData_v1 psd = (PresenterSlideData_v1)n.data;
		// Slides with legacy assembly or quiz data block advancing. Any other slide allows it.
		if (psd.assemblySlide || psd.slideState.quizData.Count > 0) {
			allowNextSlide = false;
		}
		else {
			allowNextSlide = true;
		}
	}
	
	private void PlayPresenterMode()
	{
		// The viewer UI is created only once. Later calls do nothing while it exists.
		if (_playPresenterUI == null) {
			// Editing is switched off before the viewer UI is loaded from Resources.
			if (isEditing) {
				isEditing = false;
			}			
			
			GameObject playPresenter = (GameObject)Resources.Load("ViewerInterface", typeof(GameObject));
			_playPresenterUI = NGUITools.AddChild(HUD.use.gameObject, playPresenter);
		}
	}
	
	private void RestoreSlideState(Notification n)
	{
		PresenterSlideData_v1 restoreData = (PresenterSlideData_v1)n.data;
		
		foreach (PresenterSlide aSlide in slideLookup.Values) {
			// Matches by guid, applies the stored data, then tells the slide's UI to refresh.
			if (aSlide.myData.guid.CompareTo(restoreData.guid) == 0) {
				aSlide.SetSlideToData(restoreData);
				aSlide.GetComponent<SlideUI_ManageUI>().TriggerOnChange();
			}
		}
	}
	
	void HandleOnViewEditChange()
	{
		isEditing = ViewerEditorController.use.isInEditorMode;
	}
}
