/*
 * Inspects the notes in the current selection. ShowWidgets builds a Delete, Bigger and Smaller
 * actions widget and a text-color swatch row, then a background-color row whose slider sets
 * background alpha. A slider drag is made undoable as a unit: the current state is buffered at
 * drag start, each update sets alpha, and the buffer is registered at drag end only if the value
 * moved. A SelectionHasChanged notification moves the slider to the selection's alpha, but only
 * while the panel is shown and the selection is of note type. Every edit applies to
 * CASelection.use.selection as it is at the time of the call.
 */
using UnityEngine;

using ObvoRa;
using PelteTo;


namespace BrideDor {
	public class Inspector_Note : InspectorPanel {
		
		private ActionsWidget actionWidget;
		private AppearanceWidget textAppearanceWidget;
		private AppearanceWidget bgAppearanceWidget;

        public Inspector_Note ()
		{
		}
		
		/// <summary>
		/// The SelectionHasChanged observer stays registered whether or not the panel is shown, and
		/// the handler filters out calls made while it is hidden.
		/// </summary>
		public override void Start() {
			myPanelType = InspectorController.ShownPanel.note;
			base.Start ();
			
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
		}
		
		void SelectionHasChanged ()
		{
			if ( !isShown) return;
			
			if ( CASelection.use.selectionType != CASelection.SelectionType.note) {
				return;
			}
			
			UpdateWidgets ();
		}
		
		
		/// <summary>
		/// The slider is synced again after layout, once every widget exists.
		/// </summary>
		public override void ShowWidgets() {
			
			SetupActionWidget ();
			
			SetupTextAppearanceWidget ();
			
			SetupBGAppearanceWidget ();
			
			InspectorWidgetScrollContainer.use.DoListLayout();
			
			UpdateBGAppearanceWidget();
		}
		
		/// <summary>
		/// Only the background alpha slider depends on the selection, so it is the only widget
		/// refreshed here.
		/// </summary>
		void UpdateWidgets ()
		{
			UpdateBGAppearanceWidget ();
		}
		
		void SetupActionWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
			actionWidget = panelGO.GetComponent<ActionsWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			actionWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Actions");
			actionWidget.AddButton("Delete","Trash", "Delete Note" );
			actionWidget.AddButton("Bigger","ZoomIn", "Make Bigger" );
			actionWidget.AddButton("Smaller","ZoomOut", "Make Smaller" );
			
			
			actionWidget.OnButtonClick += OnActionButtonClick;

			// Pop this in
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);
		}
		
		
		/// <summary>
		/// Delete clears the selection afterwards. Bigger and Smaller step the font size by +1 or
		/// -1 and keep the selection.
		/// </summary>
		void OnActionButtonClick(string buttonName) {
			
			if ( buttonName == "Delete" ) {
				
				NoteController.use.DeleteNotes ( CASelection.use.selection );
				CASelection.use.Clear();
				
			} else if ( buttonName == "Bigger" ) {
				
				NoteController.use.BumpFontSize (1, CASelection.use.selection );
				
			} else if ( buttonName == "Smaller" ) {
				
				NoteController.use.BumpFontSize (-1, CASelection.use.selection );
				
			}
		}
		
		
		void SetupTextAppearanceWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			textAppearanceWidget = panelGO.GetComponent<AppearanceWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			// Unlike the background widget, this widget hides its transparency slider.
			textAppearanceWidget.showTransparentSlider = false;
			textAppearanceWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Text Color");
			textAppearanceWidget.AddSwatch(Color.white, "White Text");
			textAppearanceWidget.AddSwatch(Color.black, "Black Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221,0,0), "Red Text" );
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(58,221,0), "Green Text" );
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(0,182,221), "Blue Text" );
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(135,0,221), "Purple Text" );
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221,0,196), "Pink Text" );
			
			textAppearanceWidget.SetColor += HandleSetTextColor;

			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
            myWidgets.Add (widget);
		}
		
		void HandleSetTextColor (Color color)
		{
			NoteController.use.SetTextColor (color, CASelection.use.selection );
		}
		
		
		/// <summary>
		/// This widget keeps its transparency slider, and its start, update and finish events drive
		/// the undo-buffered alpha drag.
		/// </summary>
		void SetupBGAppearanceWidget ()
		{
			GameObject panelGO = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			bgAppearanceWidget = panelGO.GetComponent<AppearanceWidget>();
			panelGO.transform.localPosition = new Vector3(0,0,0);
			
			bgAppearanceWidget.containerLabel = I2.Loc.ScriptLocalization_CS.Get("Background Color");
			bgAppearanceWidget.AddSwatch(Color.white, "White Background");
			bgAppearanceWidget.AddSwatch(Color.black, "Black Background");
			bgAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221,0,0), "Red Background" );
			bgAppearanceWidget.AddSwatch(Utilities.ColorFromInts(58,221,0), "Green Background" );
			bgAppearanceWidget.AddSwatch(Utilities.ColorFromInts(0,182,221), "Blue Background" );
			bgAppearanceWidget.AddSwatch(Utilities.ColorFromInts(135,0,221), "Purple Background" );
			bgAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221,0,196), "Pink Background" );
			
			bgAppearanceWidget.SetColor += HandleSetBGColor;
			bgAppearanceWidget.SetAlpha += HandleSetAlpha;
			
			bgAppearanceWidget.OnSliderStart += HandleOnSliderStart;
			bgAppearanceWidget.OnSliderFinish += HandleOnSliderFinish;
			bgAppearanceWidget.OnSliderUpdate += HandleOnSliderUpdate;
			
			UpdateBGAppearanceWidget ();
			
			UIWidget widget = panelGO.GetComponent<UIWidget>();
			widget.alpha = 0;
			myWidgets.Add (widget);
		}
		
		/// <summary>
		/// Reads the selection's alpha as a percent and places the slider there through
		/// SetPercent_Quiet.
		/// </summary>
		void UpdateBGAppearanceWidget ()
		{
			float percent = NoteController.use.GetAlpha (CASelection.use.selection );
			bgAppearanceWidget.slider.SetPercent_Quiet (percent);
		}
		
		/// <summary>
		/// A drag that ends where it started, with delta 0, leaves no undo entry.
		/// </summary>
		void HandleOnSliderFinish (float delta)
		{
			if ( delta != 0f ) {
				NoteController.use.RegisterBufferedUndo();
			}
		}
		
		/// <summary>
		/// Captures the state before the drag so a single undo covers the whole movement.
		/// </summary>
		void HandleOnSliderStart ()
		{
			NoteController.use.BufferUndoState(CASelection.use.selection);
		}
		
		void HandleOnSliderUpdate (float percent)
		{
			// Live drag updates pass false, and the drag's undo comes from the state buffered at
			// start and registered in HandleOnSliderFinish.
			NoteController.use.SetBGAlpha (percent, CASelection.use.selection ,false);
		}
		
		void HandleSetAlpha (float percent)
		{
			// A one-off alpha change from the widget passes true, unlike the drag updates.
			NoteController.use.SetBGAlpha (percent, CASelection.use.selection, true);
		}
		
		void HandleSetBGColor (Color color)
		{
			NoteController.use.SetBGColor (color, CASelection.use.selection);
		}
	}
}
