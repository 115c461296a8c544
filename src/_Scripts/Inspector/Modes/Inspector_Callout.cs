/*
 * Drives the inspector panel for selected callouts: an actions widget (delete, grow, shrink), a
 * text colour widget and a background colour and transparency widget. Each handler applies its
 * change to the current selection through CalloutController. A selection change refreshes only the
 * background slider, since the other two widgets show no state that depends on the selection.
 */
using UnityEngine;
using PelteTo;
using I2.Loc;

namespace BrideDor{
	public class Inspector_Callout : InspectorPanel {
		
		ActionsWidget actionWidget;
		AppearanceWidget textAppearanceWidget;
		AppearanceWidget bgAppearanceWidget;

		//-------------------------------------------------- Setup

		
		public override void Start(){
			
			// The panel type is set before base.Start so the base setup sees it.
			myPanelType = InspectorController.ShownPanel.callout;
			base.Start();
			
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
			
		}//Start

		
		/// <summary>
		/// Ignored while hidden or when the selection is not of callouts.
		/// </summary>
		void SelectionHasChanged(){
			
			if (!isShown){return;}
			if (ObvoRa.CASelection.use.selectionType != ObvoRa.CASelection.SelectionType.callout){return;}
			
			UpdateWidgets();
			
		}//SelectionHasChanged
		
		
		//-------------------------------------------------- Widgets

		
		public override void ShowWidgets(){
			
			SetupActionWidget();
			SetupTextAppearanceWidget();
			SetupBGAppearanceWidget();
			
			// There is no UpdateWidgets call here; SetupBGAppearanceWidget refreshes its own
			// slider before the layout runs.
			InspectorWidgetScrollContainer.use.DoListLayout();
			
		}//ShowWidgets
		
		
		void UpdateWidgets(){
			
			UpdateBGAppearanceWidget();
			
		}//UpdateWidgets
		
		
		//********************************************** ActionsWidget
		
		void SetupActionWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
			actionWidget = go.GetComponent<ActionsWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			actionWidget.containerLabel = ScriptLocalization_CS.Get("Actions");
			// The first AddButton argument is the key OnActionButtonClick compares against.
			actionWidget.AddButton("Delete", "Trash", "Delete Landmark");
			actionWidget.AddButton("Bigger", "ZoomIn", "Make Bigger");
			actionWidget.AddButton("Smaller", "ZoomOut", "Make Smaller");
			
			actionWidget.OnButtonClick += OnActionButtonClick;
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupActionWidget
		
		
		void OnActionButtonClick(string buttonName){
			
			if (buttonName == "Delete"){
				
				// The callouts are deleted while the selection still holds them, and only then is
				// the selection cleared.
				CalloutController.use.DeleteCallouts(ObvoRa.CASelection.use.selection);
				ObvoRa.CASelection.use.Clear();
                
			}else if (buttonName == "Bigger"){
                
                // The size changes by one step up (1) or down (-1) for every selected callout.
                CalloutController.use.BumpSize(1, ObvoRa.CASelection.use.selection);
				
			}else if (buttonName == "Smaller"){
                
                CalloutController.use.BumpSize(-1, ObvoRa.CASelection.use.selection);
				
			}//if/else
			
		}//OnActionButtonClick
		
		
		//********************************************** Appearance
		
		void SetupTextAppearanceWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			textAppearanceWidget = go.GetComponent<AppearanceWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			// The text widget has its transparency slider turned off, and only its colour event is
			// subscribed.
			textAppearanceWidget.showTransparentSlider = false;
			textAppearanceWidget.containerLabel = ScriptLocalization_CS.Get("Text Color");
			textAppearanceWidget.AddSwatch(Color.white, "White Text");
			textAppearanceWidget.AddSwatch(Color.black, "Black Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221, 0, 0), "Red Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(58, 221, 0), "Green Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(0, 182, 221), "Blue Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(135, 0, 221), "Purple Text");
			textAppearanceWidget.AddSwatch(Utilities.ColorFromInts(221, 0, 196), "Pink Text");
			
			textAppearanceWidget.SetColor += HandleSetTextColor;
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupTextAppearanceWidget
		
		
		void HandleSetTextColor(Color color){
			
			CalloutController.use.SetTextColor(color, ObvoRa.CASelection.use.selection);
			
		}//HandleSetTextColor
		
		
		void SetupBGAppearanceWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			bgAppearanceWidget = go.GetComponent<AppearanceWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			bgAppearanceWidget.containerLabel = ScriptLocalization_CS.Get("Background Color");
			bgAppearanceWidget.AddSwatch(Color.white, "White Background");
			bgAppearanceWidget.AddSwatch(Color.black, "Black Background");
			
			bgAppearanceWidget.SetColor += HandleSetBGColor;
			bgAppearanceWidget.SetAlpha += HandleSetAlpha;
			
			bgAppearanceWidget.OnSliderStart += HandleOnSliderStart;
			bgAppearanceWidget.OnSliderFinish += HandleOnSliderFinish;
			bgAppearanceWidget.OnSliderUpdate += HandleOnSliderUpdate;
			
			// The slider is set here, during setup, because ShowWidgets calls no update after
			// creating the widgets.
			UpdateBGAppearanceWidget();
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupBGAppearanceWidget
		
		
		void UpdateBGAppearanceWidget(){
			
			// SetPercent_Quiet moves the slider to the selection's alpha without firing the update
			// handler.
			float percent = CalloutController.use.GetAlpha(ObvoRa.CASelection.use.selection);
			
			bgAppearanceWidget.slider.SetPercent_Quiet(percent);
			
		}//UpdateBGAppearanceWidget
		
		
		/// <summary>
		/// A drag with zero change registers no undo entry for the state buffered in
		/// HandleOnSliderStart.
		/// </summary>
		void HandleOnSliderFinish (float delta)
		{
			if (delta == 0f){return;}
			CalloutController.use.RegisterBufferedUndo();
		}
		
		
		void HandleOnSliderStart ()
		{
			CalloutController.use.BufferUndoState(ObvoRa.CASelection.use.selection);
		}
		
		
		/// <summary>
		/// Calls made while dragging pass false as the extra argument; the single SetAlpha event in
		/// HandleSetAlpha omits it.
		/// </summary>
		void HandleOnSliderUpdate(float percent)
		{	
			CalloutController.use.SetBGAlpha(percent, ObvoRa.CASelection.use.selection, false);
			
		}//HandleOnSliderUpdate
		
		
		void HandleSetAlpha(float percent)
		{
			CalloutController.use.SetBGAlpha(percent, ObvoRa.CASelection.use.selection);
		}
		
		void HandleSetBGColor(Color color){
			
			CalloutController.use.SetBGColor(color, ObvoRa.CASelection.use.selection);
			
		}//HandleSetBGColor
		
		
	}//Inspector_Callout
}//namespace
