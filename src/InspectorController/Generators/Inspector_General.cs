/*
 * Builds the general inspector panel. The panel has an optional tools toggle, shown only when a
 * DICOM controller exists at Start, then a global actions widget and a tag-groups widget, and
 * finally lays out the scroll list. The enabled state of each action button tracks scene state.
 * UpdateActionButtons re-reads counts from the appearance, landmark, position, presenter, callout
 * and link controllers whenever a peel, stick or slide notification arrives, a note, callout or
 * slide list changes, or an action is run. Group buttons either select every object tagged with
 * that group or hand a group name to Inspector_GroupEdit and raise the flag that shows it.
 */
using UnityEngine;
using System.Collections.Generic;

using ObvoRa;
using PelteTo;


namespace BrideDor {
	public class Inspector_General : InspectorPanel 	{
	
		/// <summary>
		/// Receives the three group-widget events; it is built by SetupGroupWidget on every
		/// ShowWidgets.
		/// </summary>
		private ButtonGroupWidget btnGroupWidget;
		/// <summary>
		/// Stays null until SetupActionWidget runs, and each refresh handler checks it so that
		/// events arriving before the panel is shown do nothing.
		/// </summary>
		private ActionsWidget actionsWidget;
		/// <summary>
		/// Assigned only when _hasTools is true, so it can still be null while the other widgets
		/// exist.
		/// </summary>
		private ToggleWidget toolWidget;

		public Inspector_General ()
		{
		}
		
		/// <summary>
		/// The panel type is assigned before base.Start so it is already in place when the shared
		/// startup runs.
		/// </summary>
		public override void Start() {
			myPanelType = InspectorController.ShownPanel.general;
			base.Start ();

            // Each notification name matches a handler method of the same name below, and
            // NotificationCenter delivers to those methods.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelEnd");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnStickEnd");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideEnd");
            NoteController.use.OnNoteListChange += HandleOnNoteListChange;
            CalloutController.use.OnCalloutListChange += HandleOnCalloutListChange;
            PresenterController.use.OnSlideListChange += HandleOnSlideListChange;

            // The check runs once at Start, so a DICOM controller that appears later does not add
            // the tools widget.
            if (MelreVan.DicomController.use != null) {
                _hasTools = true;
            }
		}
        /// <summary>
        /// Read by ShowWidgets to decide whether SetupToolWidget runs.
        /// </summary>
        private bool _hasTools = false;

        /// <summary>
        /// This handler and the five below share one body, refreshing the action buttons only once
        /// the actions widget exists.
        /// </summary>
        void HandleOnSlideListChange ()
        {
            if (actionsWidget != null) {
                UpdateActionButtons();
            }
        }


        void HandleOnCalloutListChange ()
        {
            if (actionsWidget != null) {
                UpdateActionButtons();
            }
        }

		void HandleOnNoteListChange ()
		{
			if (actionsWidget != null) {
				UpdateActionButtons();
			}
		}

        /// <summary>
        /// Triggered by the "OnPeelEnd" observer registered in Start.
        /// </summary>
        void OnPeelEnd ()
        {
            if (actionsWidget != null) {
                UpdateActionButtons();
            }
        }


        void OnSlideEnd ()
        {
            if (actionsWidget != null) {
                UpdateActionButtons();
            }
        }


        void OnStickEnd ()
        {
            if (actionsWidget != null) {
                UpdateActionButtons();
            }
        }


		/// <summary>
		/// DoListLayout runs last, after every widget of this pass has been added through
		/// InspectorController.
		/// </summary>
		public override void ShowWidgets() {

            if (_hasTools) {
                SetupToolWidget();
            }
			
			SetupActionWidget ();

			SetupGroupWidget ();


			InspectorWidgetScrollContainer.use.DoListLayout();
		}


        /// <summary>
        /// The first AddButton argument is the ID that SetButtonEnabled and OnActionButtonClick
        /// match on, so renaming one side without the other breaks the button silently.
        /// </summary>
        void SetupActionWidget ()
        {
            GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
            actionsWidget = panelGO.GetComponent<ActionsWidget>();
            panelGO.transform.localPosition = new Vector3(0,0,0);

            actionsWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Global Actions");
			actionsWidget.AddButton("Stick", "Stick", "Replace All");
            actionsWidget.AddButton("Landmark", "PinIcon_Hollow", "Hide All Landmarks");
			actionsWidget.AddButton("Opaque", "OpaqueBox", "Make All Opaque");
			actionsWidget.AddButton("Unfill", "SimpleRoundedBoxStroke", "Un-Fill All");
			actionsWidget.AddButton("BreakLinks", "UnLink", "Unlink All Objects");
			actionsWidget.AddButton("ClearSlides", "ClearSlides", "Clear Presenter Slides");
            actionsWidget.AddButton("ClearMarks", "ClearMarks", "Clear all Callouts");
			
			// The handler is attached before the first refresh, so the buttons are wired before
			// their initial enabled state is set.
			actionsWidget.OnButtonClick += OnActionButtonClick;
			
			// Sets the initial enabled state from the current scene rather than leaving every
			// button enabled.
			UpdateActionButtons();
			

			// Pop this in
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			// The widget starts fully transparent and joins myWidgets with the panel's other
			// widgets.
			widget.alpha = 0;
            myWidgets.Add (widget);
		}


		/// <summary>
		/// Each button is enabled only when its action has something to act on. Counts and lists
		/// are read fresh on every call, with nothing cached.
		/// </summary>
		void UpdateActionButtons ()
		{
			// Unfill
			if(AppearanceController.use.GetFilledCount() == 0) {
				actionsWidget.SetButtonEnabled("Unfill", false );
			} else {
				actionsWidget.SetButtonEnabled("Unfill", true );
			}
			
			// Opaque
			if(AppearanceController.use.GetNonOpaqueCount() == 0) {
				actionsWidget.SetButtonEnabled("Opaque", false );
			} else {
				actionsWidget.SetButtonEnabled("Opaque", true );
			}
			
            // Only the Stick check below uses this list, limiting the moved-object test to visible
            // objects.
            List<GameObject> usableObjects = AppearanceController.use.GetAllVisibleObjects();

            // Landmarks
			List<LandmarkData> landmarkData = LandmarksController.use.GetAllVisibleLandmarkData();
			if(landmarkData.Count > 0) {
				actionsWidget.SetButtonEnabled("Landmark", true );
			} else {
				actionsWidget.SetButtonEnabled("Landmark", false );
			}
			
			// Stick
            List<PositionAndOrientation> allPresent = PositionandOrientationController.use.GetMovedObjects(usableObjects);
			if(allPresent.Count > 0) {
				actionsWidget.SetButtonEnabled("Stick", true );
			} else {
				actionsWidget.SetButtonEnabled("Stick", false );
			}
			
			// Clear Slides
			int count = PresenterController.use.slideCount;
			// A single slide does not count as something to clear. With a slideCount of 1 the
			// button is disabled, and with 2 it is enabled.
			if(count <= 1) {
				actionsWidget.SetButtonEnabled("ClearSlides", false );
			} else {
				actionsWidget.SetButtonEnabled("ClearSlides", true );
			}
			
			// Clear Marks
            if(CalloutController.use.calloutCount == 0) {
				actionsWidget.SetButtonEnabled("ClearMarks", false );
			} else {
				actionsWidget.SetButtonEnabled("ClearMarks", true );
			}
			
			// Break Links
			bool doLinks = (LinkedObjectController.use.linkedGroupCount > 0)?true:false;
			actionsWidget.SetButtonEnabled("BreakLinks", doLinks );

        }


		/// <summary>
		/// Each ID is tested with its own if, but at most one matches a given name. Invoke calls
		/// UpdateActionButtons by name after 0.5 seconds, so renaming that method breaks these
		/// delayed refreshes without a compile error.
		/// </summary>
		void OnActionButtonClick(string buttonName) {
			if ( buttonName == "Opaque" ) {
				
				AppearanceController.use.SetAllOpaque();
                Invoke("UpdateActionButtons", 0.5f);

			}
			
			if ( buttonName == "Unfill" ) {
				
				AppearanceController.use.SetAllWhite();
                Invoke("UpdateActionButtons", 0.5f);

			}
			
			if ( buttonName == "Landmark" ) {
				
                LandmarksController.use.HideAllVisisbleLandmarks();
                Invoke("UpdateActionButtons", 0.5f);
				
			}
			
			if ( buttonName == "Stick" ) {
				
                List<GameObject> visibleObjects = AppearanceController.use.GetAllVisibleObjects();
                PositionandOrientationController.use.Stick(visibleObjects);
                Invoke("UpdateActionButtons", 0.5f);

			}
			
			// ClearSlides and ClearMarks have no refresh here, and their buttons update only
			// through the list-change events subscribed in Start.
			if ( buttonName == "ClearSlides" ) {
				
				PresenterController.use.ClearSlides(true, true);
				
			}

            if (buttonName == "ClearNotes") {

                NoteController.use.DeleteAllNotes();

            }

            if (buttonName == "ClearMarks") {

                CalloutController.use.DeleteAllCallouts();

            }

			// Unlike the other actions, this one refreshes at once rather than after a delay.
			if ( buttonName == "BreakLinks" ) {
				
				LinkedObjectController.use.UnlinkAll();
                UpdateActionButtons();

            }

            
            
        }

		/// <summary>
		/// Called only when _hasTools is true, which guarantees DicomController.use was non-null at
		/// Start.
		/// </summary>
		void SetupToolWidget ()
		{
			
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.radioGroupPrefab);
			toolWidget = panelGO.GetComponent<ToggleWidget>();
			// With oneMustBeActive off, the single DICOM toggle can be switched off again.
			toolWidget.oneMustBeActive = false;
			
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			toolWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Tools");

            Inspector_ToggleButton button = toolWidget.AddButton ("Dicom", "Dicom", false, "DICOM Viewer");
            // The toggle starts out mirroring the controller's current showUI value.
            button.isToggled = MelreVan.DicomController.use.showUI;

            

            toolWidget.OnButtonClick += OnToolClick;

			// Pop this in
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);
			
		}


		void UpdateToolWidget ()
		{
			
            Inspector_ToggleButton assembleButton = toolWidget.GetButton("Assemble");
            Inspector_ToggleButton quizButton = toolWidget.GetButton("Quiz");
			Inspector_ToggleButton presentButton = toolWidget.GetButton("Presentation");
			
		}


		/// <summary>
		/// A DICOM click flips the controller's showUI flag, and other tool names do nothing.
		/// </summary>
		void OnToolClick(string tool) {
			
            Inspector_ToggleButton button = toolWidget.GetButton ("Dicom");

            if (tool == "Dicom") {
                MelreVan.DicomController.use.showUI = !MelreVan.DicomController.use.showUI;
            } 
		}


        /// <summary>
        /// Mode add plus OnModeClick gives the widget a create-group action. A primary click
        /// selects the group's objects, and a secondary click opens the group editor.
        /// </summary>
        void SetupGroupWidget()
        {
            GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.groupsWidgetPrefab);
            btnGroupWidget = panelGO.GetComponent<ButtonGroupWidget>();
            panelGO.transform.localPosition = new Vector3(0,0,0);
            btnGroupWidget.mode = ButtonGroupWidget.Mode.add;


            btnGroupWidget.GroupClick += HandleGroupClick;
            btnGroupWidget.GroupClick_Secondary += HandleGroupClick_Secondary;
            btnGroupWidget.OnModeClick += MakeNewGroup;

            // Maps each tag name to its color for MakeButtons; Dictionary.Add throws if two tags
            // share a name.
            Dictionary<string, Color> groupDictionary = new Dictionary<string, Color>();
            foreach (TagData tag in TagsController.Instance.allTags)
            {
                groupDictionary.Add(tag.tagName, tag.color);
            }
            btnGroupWidget.MakeButtons(groupDictionary);



            UIWidget widget = panelGO.GetComponent<UIWidget>();
            widget.alpha = 0;
            myWidgets.Add(widget);
        }


        /// <summary>
        /// The new group's name is stored on the editor before the show flag is set, so the editor
        /// opens on that group.
        /// </summary>
        void MakeNewGroup()
        {
            Inspector_GroupEdit.use.startingGroupName = TagsController.Instance.MakeNewGroup();
            InspectorController.use.showGroupEditInspector = true;
        }


        /// <summary>
        /// Opens the group editor on the clicked group, following the same order as MakeNewGroup.
        /// </summary>
        void HandleGroupClick_Secondary(string groupName)
        {
            Inspector_GroupEdit.use.startingGroupName = groupName;
            InspectorController.use.showGroupEditInspector = true;
        }


        /// <summary>
        /// An empty group returns early and leaves the selection untouched. Otherwise the ID list
        /// goes out as the data of a SetSelectionByObjectID notification.
        /// </summary>
        void HandleGroupClick(string groupName)
        {
            List<string> taggedObjectsIDs = TagsController.Instance.GetTaggedObjectsIDs(groupName);
            if (taggedObjectsIDs.Count == 0)
            {
                return;
            }

            NotificationCenter.DefaultCenter().PostNotification(this, "SetSelectionByObjectID", taggedObjectsIDs);
        }


    }
}
