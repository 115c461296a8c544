/*
 * Drives the inspector panel shown while anatomy objects are selected, building four widgets
 * (label, actions, appearance, groups) and routing their events to the controllers that act on the
 * current selection. Start registers the panel for selection and peel/stick notifications,
 * ShowWidgets creates every widget before the first refresh, and UpdateWidgets re-reads the
 * selection into all of them and then re-lays out the scroll list. Every handler reads
 * CASelection.use.selection at the moment it runs rather than keeping its own copy, so the panel
 * holds only the widget references as state.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using ObvoRa;
using I2.Loc;

namespace BrideDor{
	public class Inspector_Anatomy : InspectorPanel {
		
		ObjectLabelWidget labelWidget;
		ActionsWidget actionWidget;
		AppearanceWidget appearanceWidget;
		ButtonGroupWidget groupWidget;

		//-------------------------------------------------- Setup

		
		public override void Start(){
			
			// The panel type must be set before base.Start runs, so the base setup sees which
			// panel this is.
			myPanelType = InspectorController.ShownPanel.anatomy;
			base.Start();
			
			NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelEnd");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnStickEnd");
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
			
		}//Start

		
		/// <summary>
		/// Peel and stick change which objects count as moved, which the Stick button state depends
		/// on; the null check covers notifications that arrive before ShowWidgets has created the
		/// actions widget.
		/// </summary>
		void OnPeelEnd(){
			
			if (actionWidget != null){
				
				UpdateActionWidget();
				
			}//if
			
		}//OnPeelEnd

		
		void OnStickEnd(){
			
			if (actionWidget != null){
				
				UpdateActionWidget();
				
			}//if
			
		}//OnStickEnd

		
		/// <summary>
		/// Ignored while the panel is hidden or when the new selection is not anatomy, so another
		/// panel's selection never drives these widgets.
		/// </summary>
		void SelectionHasChanged(){
			
			if (!isShown){return;}
			if (ObvoRa.CASelection.use.selectionType != ObvoRa.CASelection.SelectionType.anatomy){return;}
			
			UpdateWidgets();
			
		}//SelectionHasChanged
		
				
		//-------------------------------------------------- Widgets

		
		public override void ShowWidgets(){
			
			SetupObjectLabelWidget();
			SetupActionWidget();
			SetupAppearanceWidget();
			SetupGroupWidget();
			
			// Runs after all four Setup calls, because each Update method dereferences the widget
			// field its Setup assigns.
			UpdateWidgets();
			
		}//ShowWidgets
		
		
		void UpdateWidgets(){
			
			UpdateObjectLabelWidget();
			UpdateActionWidget();
			UpdateAppearanceWidget();
			UpdateGroupWidget();
			
			InspectorWidgetScrollContainer.use.DoListLayout();
				
		}//UpdateWidgets
		
		
		//********************************************** ActionsWidget
		
		void SetupActionWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.actionWidgetPrefab);
			actionWidget = go.GetComponent<ActionsWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			// The first AddButton argument is the key that SetButtonEnabled, SetButtonIcon,
			// SetButtonTooltop and OnActionButtonClick all match on; the second is the icon and
			// the third the tooltip.
			actionWidget.containerLabel = ScriptLocalization_CS.Get("Actions");
			
			actionWidget.AddButton("Stick", "Stick", "Replace");
			actionWidget.AddButton("Landmark", "PinIcon", "Toggle Landmarks");
			actionWidget.AddButton("Invert", "Invert", "Invert Selection");
			actionWidget.AddButton("Link", "Link", "Link Objects");
			actionWidget.AddButton("Trash", "Trash", "Remove Objects from Scene");
			
			actionWidget.OnButtonClick += OnActionButtonClick;
			
			// Each widget starts at alpha 0 and is added to myWidgets, the base panel's list of
			// widgets.
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);

		}//SetupActionWidget
		
		
		/// <summary>
		/// Sets the enabled state, icon and tooltip of the Landmark, Link and Stick buttons from
		/// the current selection; called on show, on selection change, after peel/stick and after a
		/// landmark toggle.
		/// </summary>
		void UpdateActionWidget(){
			
			//pins
			List<LandmarkData> pins = LandmarksController.use.GetObjectPinList(CASelection.use.selection);
			// The icon shows the action a click would take: if every pin is showing it offers
			// Hide, and if even one is hidden (say 2 of 3 showing) it offers Show; with no pins
			// the button is disabled.
			if (pins.Count > 0){
				
				actionWidget.SetButtonEnabled("Landmark", true);
				
				bool allShowing = true;
				foreach (LandmarkData lm in pins){
					
					if (!lm.show){
						allShowing = false;
						break;
					}//if
					
				}//foreach
				
				if (allShowing){
					actionWidget.SetButtonIcon("Landmark", "PinIcon_Hollow");
					actionWidget.SetButtonTooltop("Landmark", "Hide all landmarks");
				}else{
					actionWidget.SetButtonIcon("Landmark", "PinIcon");
					actionWidget.SetButtonTooltop("Landmark", "Show all landmarks");
				}//if/else
				
			}else{
				actionWidget.SetButtonEnabled("Landmark", false);
			}//if/else
			
			// link button
			if (CASelection.use.selection.Count > 1){
				
				if (LinkedObjectController.use.AreGOsLinked(CASelection.use.selection)){
					actionWidget.SetButtonIcon("Link", "UnLink");
					actionWidget.SetButtonTooltop("Link", "Break Link");
				}else{
					actionWidget.SetButtonIcon("Link", "Link");
					actionWidget.SetButtonTooltop("Link", "Link Objects");
				}//if/else
				
				actionWidget.SetButtonEnabled("Link", true);
				
			}else{
				actionWidget.SetButtonIcon("Link", "Link");
				actionWidget.SetButtonTooltop("Link", "Link Objects");
				actionWidget.SetButtonEnabled("Link", false);
			}//if/else
			
			//moved
			List<PositionAndOrientation> objectsMoved = PositionandOrientationController.use.GetMovedObjects(CASelection.use.selection);
			// Stick is enabled only when at least one selected object has been moved.
			if (objectsMoved.Count > 0){
				actionWidget.SetButtonEnabled("Stick", true);
			}else{
				actionWidget.SetButtonEnabled("Stick", false);
			}//if/else
				
		}//UpdateActionWidget
		
		
		void OnActionButtonClick(string buttonName){
			
			if (buttonName == "Stick"){
				
                PositionandOrientationController.use.Stick(CASelection.use.selection);
                
			}else if (buttonName == "Landmark"){

                LandmarksController.use.ToggleLandmarks(CASelection.use.selection);
                // The refresh is scheduled 0.1 s later through Invoke instead of running right
                // after ToggleLandmarks.
                Invoke("UpdateActionWidget", .1f);
				
			}else if (buttonName == "Invert"){
				
				NotificationCenter.DefaultCenter().PostNotification(this, "ClickInvertSelection");
				
			}else if (buttonName == "Link"){
			
				if (LinkedObjectController.use.AreGOsLinked(CASelection.use.selection)){
					LinkedObjectController.use.UnlinkGOs(CASelection.use.selection);
				}else{
					LinkedObjectController.use.LinkGOs(CASelection.use.selection);
				}//if/else
				
				// A full refresh rather than only the actions widget, because the label widget's
				// text and editability also depend on whether the selection is linked.
				UpdateWidgets();
				
			}else if (buttonName == "Trash"){
			
				// The objects are removed while the selection still lists them, and only then is
				// the selection cleared.
				SceneObjectController.use.RemoveGOsFromScene(CASelection.use.selection);
				CASelection.use.Clear();
				
			}//if/else
			
		}//OnActionButtonClick

		
		//********************************** ObjectLabelWidget
		
		void SetupObjectLabelWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.labelWidgetPrefab);
			labelWidget = go.GetComponent<ObjectLabelWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			// These observers are added on each call to SetupObjectLabelWidget; OnDestroy removes
			// them.
			NotificationCenter.DefaultCenter().AddObserver(this, "LabelChange");
			NotificationCenter.DefaultCenter().AddObserver(this, "LabelLostFocus");
			
			UpdateObjectLabelWidget();
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupObjectLabelWidget
		
		
		void OnDestroy(){
			
			NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelChange");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "LabelLostFocus");
			
		}//OnDestroy
		
		
		/// <summary>
		/// With several selected objects the label is editable only when every one is in the linked
		/// list of the first; otherwise it shows a read-only placeholder, or the shared label if
		/// all labels match.
		/// </summary>
		void UpdateObjectLabelWidget(){
			
			if (ObvoRa.CASelection.use.selection.Count > 1){
				
				bool allLinked = true;
				List<GameObject> linked = LinkedObjectController.use.GetLinkedGOs(CASelection.use.selection[0]);
				// The loop keeps going after a miss; allLinked only ever changes from true to
				// false.
				foreach (GameObject go in CASelection.use.selection){
					if (!linked.Contains(go)){
						allLinked = false;
					}//if
				}//foreach
			
				if (allLinked){
					labelWidget.containerLabel = ScriptLocalization_CS.Get( "Object Label");
					labelWidget.allowTextInput = true;
					
					PelteTo.Label lb = CASelection.use.selection[0].GetComponent<PelteTo.Label>();
					// An object without a Label component shows "NA" and gets localization ID
					// "-1".
					string labelText = lb != null ? lb.label : "NA";
					labelWidget.SetInitialText(labelText);
                    
                    string localizationID = lb != null ? lb.localizationID : "-1";
					labelWidget.SetLocalizationID(localizationID);
				}else{
					labelWidget.containerLabel = ScriptLocalization_CS.Get( "Object Labels");
					string labelText = "[" + ScriptLocalization_CS.Get( "Multiple Objects") + "]";
					labelWidget.allowTextInput = false;
					if (LabelController.Instance.AllHaveSameLabel(CASelection.use.selection)){
						PelteTo.Label label = LabelController.Instance.GetLabel(CASelection.use.selection[0]);
						if (label != null){
							labelText = label.label;
						}//if
					}//if
					labelWidget.SetInitialText(labelText);
				}//if/else
				
			}else{
				labelWidget.containerLabel = ScriptLocalization_CS.Get( "Object Label");
				labelWidget.allowTextInput = true;
				
				PelteTo.Label lb = CASelection.use.selection[0].GetComponent<PelteTo.Label>();
				string labelText = lb != null ? lb.label : "NA";
				
				// For a single object, the localization ID is the Label's own ID, or the scene
				// object ID for the ObvoRa product. A blank ID leaves the raw label, and a lookup
				// that returns its own key unchanged is treated as having no translation, so the
				// raw label also stays. A real label reading "NA" also skips this lookup.
				if (labelText != "NA"){
					string locID = lb.localizationID;
					if (ProductManager.use.product == ProductManager.Product.ObvoRa){
						locID = SceneObjectController.use.GetIDForGO(lb.gameObject);
					}
					if (locID.Trim().Length > 0){
						string localized = ScriptLocalization_CS.Get(locID);
						if (localized != locID){
							labelText = localized;
						}
					}
				}
				
				labelWidget.SetInitialText(labelText);
				
				string localizationID = lb != null ? lb.localizationID : "-1";
				labelWidget.SetLocalizationID(localizationID);
				
			}//if/else
			
		}//UpdateObjectLabelWidget
		
		
		/// <summary>
		/// The edited text arrives as the notification data; for a multi-selection that is not
		/// fully linked the edit is dropped, matching the read-only state UpdateObjectLabelWidget
		/// sets.
		/// </summary>
		void LabelChange(Notification n){
		  
			string editString = (string)n.data;
			
			if (CASelection.use.selection.Count > 1){
				
				bool allLinked = true;
				List<GameObject> linked = LinkedObjectController.use.GetLinkedGOs(CASelection.use.selection[0]);
				foreach (GameObject go in CASelection.use.selection){
					if (!linked.Contains(go)){
						allLinked = false;
					}//if
				}//foreach
			
				if (allLinked){
					LabelController.Instance.EditLabel(CASelection.use.selection, editString);
				}else{
					return;
				}//if/else
				
			}//if
			
			LabelController.Instance.EditLabel(CASelection.use.selection, editString);
	  
		}//LabelChange
	
		
		/// <summary>
		/// Losing focus calls ResetUndoCheck on the label controller, ending the current edit.
		/// </summary>
		void LabelLostFocus(Notification n){
			
			LabelController.Instance.ResetUndoCheck();
			
		}//LabelLostFocus

		
		//************************************* AppearanceWidget
		
		void SetupAppearanceWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.appearanceWidgetPrefab);
			appearanceWidget = go.GetComponent<AppearanceWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			appearanceWidget.AddSwatch(Color.white, "Clear Fill", true);
			appearanceWidget.AddSwatch(Utilities.ColorFromInts(221, 0, 0), "Fill Red");
			appearanceWidget.AddSwatch(Utilities.ColorFromInts(58, 221, 0), "Fill Green");
			appearanceWidget.AddSwatch(Utilities.ColorFromInts(0, 182, 221), "Fill Blue");
			appearanceWidget.AddSwatch(Utilities.ColorFromInts(135, 0, 221), "Fill Purple");
			appearanceWidget.AddSwatch(Utilities.ColorFromInts(221, 0, 196), "Fill Pink");
			
			appearanceWidget.OnSliderUpdate += HandleOnSliderUpdate;
			appearanceWidget.SetColor += HandleSetColor;
			appearanceWidget.SetAlpha += HandleSetAlpha;
			appearanceWidget.OnSliderStart += HandleOnSliderStart;
			appearanceWidget.OnSliderFinish += HandleOnSliderFinish;
			
			appearanceWidget.containerLabel = ScriptLocalization_CS.Get("Appearance");
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupAppearanceWidget
		
		
		/// <summary>
		/// A drag that ends with zero change skips RegisterBufferedUndo, so a tap on the slider
		/// registers no undo entry for the state buffered at the start.
		/// </summary>
		void HandleOnSliderFinish (float delta)
		{
			if (delta == 0f){return;}
			AppearanceController.use.RegisterBufferedUndo();
		}
		
		
		/// <summary>
		/// Buffers the selection's appearance state when a drag begins; HandleOnSliderFinish
		/// registers it when the drag ends.
		/// </summary>
		void HandleOnSliderStart ()
		{
			AppearanceController.use.BufferUndoState(CASelection.use.selection);
		}
		
		
		void HandleSetAlpha(float percent)
		{
			AppearanceController.use.SetAlpha(percent, CASelection.use.selection);
		}
		
		
		/// <summary>
		/// The slider shows the mean alpha of the selected objects that have an Appearance
		/// component; others are skipped and not counted. Example: alphas 0.5 and 1.0 give 1.5 / 2
		/// = 0.75. SetPercent_Quiet moves the slider without raising its update event.
		/// </summary>
		void UpdateAppearanceWidget(){
			
			float percentSum = 0f;
			float magnitude = 0;
			
			foreach (GameObject go in CASelection.use.selection){
				
				Appearance appearance = go.GetComponent<Appearance>();
				if (appearance == null){continue;}
				
				percentSum += appearance.myData.color.a;
				magnitude++;
				
			}//foreach
			
			float percent = percentSum / magnitude;
			
			percent = Mathf.Clamp(percent, 0f, 1f);
			
			appearanceWidget.slider.SetPercent_Quiet(percent);
			
		}//UpdateAppearanceWidget
		
		
		void HandleSetColor(Color color)
		{
			AppearanceController.use.SetColor(color, CASelection.use.selection);
			
		}//HandleSetColor
		
		
		/// <summary>
		/// Calls made while dragging pass false as the extra argument, unlike HandleSetAlpha.
		/// </summary>
		void HandleOnSliderUpdate(float percent)
		{	
			AppearanceController.use.SetAlpha(percent, CASelection.use.selection, false);
			
		}//HandleOnSliderUpdate
		
		
		//*************************** GroupWidget
		
		void SetupGroupWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.groupsWidgetPrefab);
			groupWidget = go.GetComponent<ButtonGroupWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			groupWidget.mode = ButtonGroupWidget.Mode.edit;
			
			groupWidget.GroupClick += HandleGroupClick;
			groupWidget.GroupClick_Secondary += HandleGroupClick_Secondary;
			groupWidget.OnModeClick += HandleShowEditGroups;
			
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupGroupWidget
		
		
		/// <summary>
		/// The starting group name is set before the flag that shows the group edit inspector.
		/// </summary>
		void HandleGroupClick_Secondary(string groupName)
		{
			Inspector_GroupEdit.use.startingGroupName = groupName;
			InspectorController.use.showGroupEditInspector = true;
		}
		
		
		void UpdateGroupWidget(){
			
			Dictionary<string, Color> dic = new Dictionary<string, Color>();
			// Each tag name may appear only once in this list, since Dictionary.Add throws on a
			// repeated key.
			List<TagData> tags = TagsController.Instance.GetTagsFor(CASelection.use.selection);
			foreach (TagData td in tags){
				dic.Add(td.tagName, td.color);
			}//foreach
			
			groupWidget.MakeButtons(dic);
			
		}//UpdateGroupWidget
		
		
		void HandleShowEditGroups(){
			
			InspectorController.use.showGroupEditListInspector = true;
			
		}//HandleShowEditGroups
		
		
		/// <summary>
		/// Selects every object that carries the clicked tag; a tag with no objects leaves the
		/// selection as it is.
		/// </summary>
		void HandleGroupClick(string groupName){
			
			List<string> tagMates = TagsController.Instance.GetTaggedObjectsIDs(groupName);
			
			if (tagMates.Count == 0){return;}
			
			NotificationCenter.DefaultCenter().PostNotification(this, "SetSelectionByObjectID", tagMates);
			
		}//HandleGroupClick
		
		
	}//Inspector_Anatomy
}//namespace
