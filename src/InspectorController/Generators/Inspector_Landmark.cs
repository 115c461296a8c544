/*
 * Inspects the landmarks in the current selection. ShowWidgets builds a label field, an actions
 * widget and a head-color swatch row, then calls UpdateWidgets to fill the label and set the
 * Invert button's state. After that, a SelectionHasChanged notification refreshes the same two
 * widgets, but only while the panel is shown and the selection is of landmark type. Every action,
 * label edit and color choice applies to CASelection.use.selection as it is at the time of the
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

using ObvoRa;
using PelteTo;


namespace BrideDor {
	public class Inspector_Landmark : InspectorPanel 	{
		
		private ObjectLabelWidget labelWidget;

		/// <summary>
		/// Its Invert button's state is recomputed on every selection change.
		/// </summary>
		private ActionsWidget actionWidget;
        private AppearanceWidget appearanceWidget;
        
        

		public Inspector_Landmark ()
		{
		}
		
		/// <summary>
		/// The SelectionHasChanged observer stays registered whether or not the panel is shown, and
		/// the handler filters out calls made while it is hidden.
		/// </summary>
		public override void Start() {
			myPanelType = InspectorController.ShownPanel.landmark;
			base.Start ();
			
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
		}
		
		/// <summary>
		/// Guards keep hidden panels and non-landmark selections from touching these widgets.
		/// </summary>
		void SelectionHasChanged ()
		{
			if ( !isShown) return;
			
			if ( CASelection.use.selectionType != CASelection.SelectionType.landmark) {
				return;
			}
			
			UpdateWidgets ();
		}
		
		
		/// <summary>
		/// Both refreshes run before the layout pass, so the list is laid out with the updated
		/// label.
		/// </summary>
		void UpdateWidgets ()
		{
			UpdateObjectLabelWidget ();
			UpdateActionWidget ();

			InspectorWidgetScrollContainer.use.DoListLayout();
		}
		
		
		/// <summary>
		/// UpdateWidgets fills the widgets and also performs the layout pass.
		/// </summary>
		public override void ShowWidgets() {
			
			SetupObjectLabelWidget ();
			
			SetupActionWidget ();
		
			SetupAppearanceWidget ();
        
			UpdateWidgets ();
		}

		
		/// <summary>
		/// The closing UpdateActionWidget gives the Invert button a state as soon as it exists.
		/// </summary>
		void SetupActionWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
			actionWidget = panelGO.GetComponent<ActionsWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			actionWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Actions");
			actionWidget.AddButton("Hide","Pin_Hollow", "Hide Landmark" );
            actionWidget.AddButton("Invert", "Invert", "Invert Landmark Selection");
			actionWidget.AddButton("Delete","Trash", "Delete Landmark" );
			
			
			actionWidget.OnButtonClick += OnActionButtonClick;

			// Pop this in
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);

            UpdateActionWidget();
        }

		/// <summary>
		/// Only counts are compared. With 3 visible landmarks and 3 selected objects Invert is
		/// disabled, and with 3 visible and 2 selected it is enabled.
		/// </summary>
		void UpdateActionWidget ()
		{
			List<Landmark> allVisLMS = LandmarksController.use.GetAllVisibleLandmarks();
			if ( allVisLMS.Count == CASelection.use.selection.Count ) {
				actionWidget.SetButtonEnabled("Invert", false );
			} else {
				actionWidget.SetButtonEnabled("Invert", true );
			}

		}
		
		
		/// <summary>
		/// Delete and Hide pass a copy of the selection and then clear it, so the list they receive
		/// is independent of the cleared selection.
		/// </summary>
		void OnActionButtonClick(string buttonName) {
			
			if ( buttonName == "Delete" ) {
				
				LandmarksController.use.DeleteLandmarks ( new List<GameObject>(CASelection.use.selection) );
				CASelection.use.Clear();
				
			} else if ( buttonName == "Bigger" ) {
				
				LandmarksController.use.BumpScale(1, CASelection.use.selection );
				
				
			} else if ( buttonName == "Smaller" ) {
				
				LandmarksController.use.BumpScale(-1, CASelection.use.selection );
				
			} else if ( buttonName == "Hide" ) {
				
				LandmarksController.use.HideLandmarks( new List<GameObject>(CASelection.use.selection) );
				CASelection.use.Clear();
				
			} else if ( buttonName == "Invert" ) {
				
				LandmarksController.use.InvertSelection();
			}
		}
		
		void SetupObjectLabelWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.labelWidgetPrefab);
			labelWidget = panelGO.GetComponent<ObjectLabelWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);

            // Listen for change events.
            NotificationCenter.DefaultCenter().AddObserver(this, "LabelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "LabelLostFocus");

			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);
		}


        void OnDestroy ()
        {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelChange");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelLostFocus");
        }

		/// <summary>
		/// With more than one object selected, the field shows a read-only placeholder. Otherwise
		/// it edits the first selected object's label, so this branch expects the selection to hold
		/// at least one object.
		/// </summary>
		void UpdateObjectLabelWidget ()
		{
			
			if ( CASelection.use.selection.Count > 1 ) {
				// Multiple Selection
				
				labelWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Landmark Labels");
				string theName = "[Multiple Landmarks]";
				labelWidget.allowTextInput = false;
				
				labelWidget.SetInitialText(theName, false );
				
			} else {
				// Just 1
				
				labelWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Landmark Label");
				labelWidget.allowTextInput = true;
				
                Landmark landmark = CASelection.use.selection[0].GetComponent<Landmark>();
				// An object without a Landmark component shows "NA".
				string theName = (landmark != null)?landmark.label:"NA";
				
				labelWidget.SetInitialText(theName, false );
				
			}
			
		}

        /// <summary>
        /// The typed label goes to every selected object, though text input is enabled only when
        /// one is selected.
        /// </summary>
        void LabelChange(Notification n)
        {
            string theName =(string)n.data; 
			LandmarksController.use.SetLabels(theName, CASelection.use.selection);
        }
		
		
        /// <summary>
        /// Called when the label field loses focus and calls ResetUndoCheck on LandmarksController.
        /// </summary>
        void LabelLostFocus(Notification n)
        {
            LandmarksController.use.ResetUndoCheck();
        }
		
		
		void SetupAppearanceWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			appearanceWidget = panelGO.GetComponent<AppearanceWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			appearanceWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Head Color");
			appearanceWidget.showTransparentSlider = false;


            // Swatch colors are given as 0–255 RGB components.
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(255, 0, 0), "Red Head");
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(0, 255, 0), "Green Head");
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(0, 0, 255), "Blue Head");
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(104, 0, 255), "Purple Head");
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(255, 0, 248), "Pink Head");
            appearanceWidget.AddSwatch(Utilities.ColorFromInts(0, 255, 255), "Sky Head");

			appearanceWidget.SetColor += HandleSetColor;
			
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);
		}
		
		/// <summary>
		/// The chosen color is applied to the head of every selected object.
		/// </summary>
		void HandleSetColor (Color color)
		{
			LandmarksController.use.SetHeadColor (color, CASelection.use.selection);
		}
	}
}
