/*
 * Represents one slide as a button in the slide list that holds a scene state, a mode with
 * per-mode data, text and media, and its colour and speed. Its myData property converts to and
 * from PresenterSlideData_v1, and the index is kept by Presenter_ManageSlideGrid, not in this
 * object. Every slide listens for "SetToSlide", "DeleteAllSlides" and "RemoveSlide" and acts only
 * when the guid in the data is its own. It registers with PresenterController in Start and
 * unregisters in OnDestroy. When the focused slide is destroyed, the focus passes to a neighbour.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using PelteTo;

namespace ObvoRa
{
	public class PresenterSlide : MonoBehaviour
	{
		/// <summary>
		/// Snapshot slides have no score (see PresenterSlide_ScoreKeeper). The other values select
		/// which mode data is used.
		/// </summary>
		public enum Mode {
			snapshot,
			labelMatch,
			assembly,
			objectPick,
			multipleChoice,
		}
		
		public UISprite myBackground;
		
		string _title = string.Empty;	// A title for the slide.
		string _text = string.Empty;	// Rich text, rendered in the slider view panel.
		string _url = string.Empty;		// A url to show
		string _interactionVaraibles = string.Empty;
		float _mySpeed = 0.5f;	// How fast this slide should transition into.
		Guid _myGuid;			// This slides Guid. Guid should be automagically unique.
		bool _assemblySlide; 	// Is this an assembly slide.
		public AnatomyState myState; // Holds all of the state data for the slide.
		public Mode mode;
		public bool labelsAreEnabled = true;
		
		Color _baseColor = Color.white; // Slides have a color. Color is set into the UIButton.
		private UIButton myButton;	// Slides are also Buttons in the UI list, mainly used to maintain the base color of the button over interactions.
	
		
		public ObjectPickModeData pickModeData = new ObjectPickModeData();
		public MultipleChoiceModeData multiChoiceModeData = new MultipleChoiceModeData();
		public LabelMatchModeData labelMatchModeData = new LabelMatchModeData();
		public AssemblyModeData assemblyModeData = new AssemblyModeData();
		
		public SlideMediaData slideMediaData = new SlideMediaData();
		
		public string title
		{
			get {
				return _title;
			}
			set {
				if (value != _title) {
					_title = value;
				}
			}
		}
		
		public string text
		{
			get {
				return _text;
			}
			set {
				if (value != _text) {
					_text = value;
				}
			}
		}
		
		public string url
		{
			get {
				return _url;
			}
			set {
				if (value != _url) {
					_url = value;
				}
			}
		}
		
		public string interactionVaraibles
		{
			get {
				return _interactionVaraibles;
			}
			set {
				if (value != _interactionVaraibles) {
					_interactionVaraibles = value;
				}
			}
		}
		
		public float slideSpeed 
		{
			get {
				return _mySpeed;
			}
			set {
				if (value != _mySpeed) {
					_mySpeed = value;
				}
			}
		}

		public Color color
		{
			get {
				return _baseColor;
			}
			set {
				// Only a change updates the button, so setting white on a new slide leaves the
				// button's colours untouched. Hover uses the same hue at full brightness and
				// pressed uses brightness 0.65. Requires myButton from Awake.
				if (value!=_baseColor) {
					_baseColor = value;
					myButton.defaultColor = _baseColor;
					
					HSBColor hbsColor1 = new HSBColor(_baseColor);
					hbsColor1.b = 1.0f;
					myButton.hover = hbsColor1.ToColor();
					
					HSBColor hbsColor = new HSBColor(_baseColor);
					hbsColor.b = 0.65f;
					myButton.pressed = hbsColor.ToColor();
					myButton.UpdateColor(false);
				}
			}
		}
		
		public Guid guid
		{
			get {
				return _myGuid;
			}
			set {
				_myGuid = value;
			}
		}
		
		public int index
		{
            get {
				// Returns -1 when there is no grid. The setter has no such guard.
				if (Presenter_ManageSlideGrid.use == null) {
					return -1;
				}
				
				return Presenter_ManageSlideGrid.use.GetIndex(gameObject);
			}
			set {
				Presenter_ManageSlideGrid.use.SetIndex(gameObject, value);
			}
		}
		
		public bool assemblySlide
		{
			get {
				return _assemblySlide;
			}
			set {
				if (value != _assemblySlide) {
					_assemblySlide = value;
				}
			}
		}
		
		// Transition time determined by the speed.
		public float transitionTime {
			get {
				// Higher speed means a shorter transition. Speed 0.5 gives 2.0 s, 1.0 gives 0.5 s
				// and 0 gives 3.5 s.
				return 3.5f - 3.0f * slideSpeed;
			}			
		}
		
		public PresenterSlideData_v1 myData {
			get {
				// Builds a new data object on each read.
				return new PresenterSlideData_v1(this);
			}
			set {
				guid = value.guid;
				myState = value.slideState;
				color = value.color;
				slideSpeed = value.speed;
				title = value.title;
				url = value.slideUrl;
				interactionVaraibles = value.interactionVaraibles;
				index = value.index;
				text = value.slideText;
				mode = value.mode;
				pickModeData = value.pickModeData;
				multiChoiceModeData = value.multiChoiceModeData;
				labelMatchModeData = value.labelMatchModeData;
				assemblyModeData = value.assemblyModeData;
				slideMediaData = value.slideMediaData;
				labelsAreEnabled = value.labelsAreEnabled;
			}
		}
		
		// This is called when updated by the UI
		public void ApplyStateToSlide()
		{
			// The notification is posted before the current scene state is captured.
			NotificationCenter.DefaultCenter().PostNotification(this, "CurrentStateAppliedToSlide");
			myState = AnatomyState.Current();
		}
		
		public void SetSlideToData(PresenterSlideData_v1 restoreData)
		{
			// Data with a different guid is ignored.
			if (restoreData.guid.CompareTo(guid) == 0) {
				myData = restoreData;
			}
		}
		
		void TrasitionStateToSlide()
		{
			TransitionAnatomyState dt = new TransitionAnatomyState();
			dt.transitionDuration = transitionTime;
			dt.doImmediate = false;
			dt.finalState = myState;
			
			// Slide variables, when present, are posted before the state transition starts.
			if (interactionVaraibles.Length > 0) {
				NotificationCenter.DefaultCenter().PostNotification(this, "ApplyVariablesFromPresentationSlide", interactionVaraibles);
			}
			
			NotificationCenter.DefaultCenter().PostNotification(this, "DoStateTransition", dt);
		}
		
		void OnSlideEnd()
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "OnSlideEnd");
		}
		
		void OnClick()
		{
			if(CAButtonType.IsPrimary())
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", myData);
				// "OnSlideEnd" fires 0.5 s after the transition time.
				Invoke("OnSlideEnd", transitionTime+0.5f);
			}
		}
		
		void DeleteAllSlides(Notification n)
		{
			// Every slide receives this "RemoveSlide", but only the one with this guid destroys
			// itself.
			NotificationCenter.DefaultCenter().PostNotification(this, "RemoveSlide", myData);
		}

		void RemoveSlide(Notification n) {
			PresenterSlideData_v1 psd = (PresenterSlideData_v1)n.data;
			if (psd.guid.CompareTo(guid) != 0) { return; }
			Destroy(gameObject);
		}
		
		void SetToSlide(Notification n)
		{
			PresenterSlideData_v1 psd = (PresenterSlideData_v1)n.data;
			if (psd.guid.CompareTo(guid) == 0) {
			
				// Only the slide whose guid matches takes the focus and starts its transition.
				PresenterController.use.focusedSlide = this;
				
				TrasitionStateToSlide();
			}
		}
		
		void Awake()
		{
			myButton = GetComponent<UIButton>();
		}
		
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "SetToSlide");
			NotificationCenter.DefaultCenter().AddObserver(this, "DeleteAllSlides");
			NotificationCenter.DefaultCenter().AddObserver(this, "RemoveSlide");
			
			// Registration happens here, not when the slide is created, so PresenterController
			// sees the slide a frame later.
			PresenterController.use.Register(this, gameObject);
			
			
			// Legacy fields override the mode that was loaded.
			if (assemblySlide) {
				
				mode = Mode.assembly;
			}
			else if (myState.quizData.Count > 0) {

				mode = Mode.labelMatch;
			}
		}
		
		void OnDestroy() {
			
			// PresenterController.use is null when no root object exists.
			if (PresenterController.use == null) { return; }
			
			if (this == PresenterController.use.focusedSlide) {
				// Neighbours are looked up while this slide is still registered. Focus moves to
				// the next slide, or else the previous one, after the delay that "WaitSetToSlide"
				// adds.
				if (PresenterController.use.nextSlide != null) {
					NotificationCenter.DefaultCenter().PostNotification(this, "WaitSetToSlide", PresenterController.use.nextSlide);
				}
				else if (PresenterController.use.previousSlide != null) {
					NotificationCenter.DefaultCenter().PostNotification(this, "WaitSetToSlide", PresenterController.use.previousSlide);
				}
				else {
					PresenterController.use.focusedSlide = null;
				}
			}
			
			PresenterController.use.UnRegister(gameObject);
		}
	}
}
