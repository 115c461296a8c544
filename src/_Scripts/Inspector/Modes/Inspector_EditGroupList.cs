/*
 * Drives the panel that sorts every known tag into "In Groups" and "Not In Groups" for the current
 * selection, where clicking a tag adds it to or removes it from the selection and rebuilds both
 * lists. A secondary click or the new-group button opens the group edit inspector on a chosen
 * group. The panel closes when showGroupEditListInspector is cleared, either by the done button or
 * by a press outside this panel's layer.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;
using I2.Loc;

namespace BrideDor{
	public class Inspector_EditGroupList : InspectorPanel {
		
		ButtonGroupWidget myGroupsWidget;
		ButtonGroupWidget notMyGroupsWidget;
		InspectorDoneButton doneButton;

		//-------------------------------------------------- Setup

		
		public override void Start(){
			
			myPanelType = InspectorController.ShownPanel.editGroupList;
			base.Start();
			
		}//Start

		
		/// <summary>
		/// A press that hits nothing, or hits an object on another layer, counts as outside the
		/// panel and schedules the close 0.1 s later.
		/// </summary>
		void HandleOnAnyPress (bool isPress)
		{
			
			if (isPress && isShown){
				if (UICamera.lastHit.transform == null || UICamera.lastHit.transform.gameObject.layer != gameObject.layer){
					Invoke("WaitAndClearFlag", 0.1f);
				}//if
			}//if
		}//HandleOnAnyPress
		
		
		void WaitAndClearFlag(){
			
			InspectorController.use.showGroupEditListInspector = false;
			
		}//WaitAndClearFlag
		
		
		//-------------------------------------------------- Widgets

		
		public override void ShowWidgets(){
			
			SetupMyGroupWidget();
			SetupNotMyGroupWidget();
			SetupDoneButton();
			
			UpdateGroupWidgets();
			UpdateLayout();
			
			// This subscription is made on each call to ShowWidgets; it is not removed anywhere in
			// this class.
			GenericEventHandler.use.OnAnyPress += HandleOnAnyPress;
			
		}//ShowWidgets
		
		
		void UpdateLayout(){
			
			InspectorWidgetScrollContainer.use.DoListLayout();
			
		}//UpdateLayout
		
		
		void SetupMyGroupWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.groupsWidgetPrefab);
			myGroupsWidget = go.GetComponent<ButtonGroupWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			myGroupsWidget.containerLabel = ScriptLocalization_CS.Get("In Groups");
			myGroupsWidget.containerTitleColor = PelteTo.Utilities.ColorFromInts(0, 182, 24);
			// Only the "In Groups" widget is in add mode, and its mode click makes a new group;
			// the other widget's mode is none and has no mode handler.
			myGroupsWidget.mode = ButtonGroupWidget.Mode.add;
			
			myGroupsWidget.GroupClick += HandleGroupClick;
			myGroupsWidget.GroupClick_Secondary += HandleGroupClick_Secondary;
			myGroupsWidget.OnModeClick += MakeNewGroup;
			
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupMyGroupWidget
		
		
		void SetupNotMyGroupWidget(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.groupsWidgetPrefab);
			notMyGroupsWidget = go.GetComponent<ButtonGroupWidget>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			notMyGroupsWidget.containerLabel = ScriptLocalization_CS.Get("Not In Groups");
			notMyGroupsWidget.containerTitleColor = PelteTo.Utilities.ColorFromInts(182, 0, 72);
			notMyGroupsWidget.mode = ButtonGroupWidget.Mode.none;
			
			notMyGroupsWidget.GroupClick += HandleGroupClick;
			notMyGroupsWidget.GroupClick_Secondary += HandleGroupClick_Secondary;
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupNotMyGroupWidget
		
		
		void HandleGroupClick_Secondary(string groupName)
		{
			Inspector_GroupEdit.use.startingGroupName = groupName;
			InspectorController.use.showGroupEditInspector = true;
		}
		
		
		/// <summary>
		/// Each tag in allTags goes into exactly one list: "In Groups" if the selection carries it,
		/// otherwise "Not In Groups". Example: with all tags A, B, C and the selection tagged B,
		/// the lists are {B} and {A, C}.
		/// </summary>
		void UpdateGroupWidgets(){
			
			Dictionary<string, Color> myGroups = new Dictionary<string, Color>();
			Dictionary<string, Color> notMyGroups = new Dictionary<string, Color>();
			
			List<TagData> currentTags = TagsController.Instance.GetTagsFor(ObvoRa.CASelection.use.selection);
			List<string> currentTagNames = new List<string>();
			foreach (TagData td in currentTags){
				currentTagNames.Add(td.tagName);
			}//foreach
			
			List<TagData> allTags = TagsController.Instance.allTags;
			foreach (TagData td in allTags){
				
				if (currentTagNames.Contains(td.tagName)){
					myGroups.Add(td.tagName, td.color);
				}else{
					notMyGroups.Add(td.tagName, td.color);
				}//if/else
				
			}//foreach
			
			
			myGroupsWidget.MakeButtons(myGroups);
			notMyGroupsWidget.MakeButtons(notMyGroups);
			UpdateLayout();
			
		}//UpdateGroupWidgets
		
		
		/// <summary>
		/// The new group's name from MakeNewGroup becomes the starting group before the edit
		/// inspector is shown.
		/// </summary>
		void MakeNewGroup(){
			
			Inspector_GroupEdit.use.startingGroupName = TagsController.Instance.MakeNewGroup();
			InspectorController.use.showGroupEditInspector = true;
			NotificationCenter.DefaultCenter().PostNotification(this, "EditGroupList_MakeNewGroup");
			
		}//MakeNewGroup
		
		
		/// <summary>
		/// A click toggles the tag: it is added when none of the selection's tags has that name and
		/// removed when one does, then both lists are rebuilt so the tag moves to the other side.
		/// </summary>
		void HandleGroupClick(string groupName){
			
			List<TagData> currentTags = TagsController.Instance.GetTagsFor(ObvoRa.CASelection.use.selection);
			bool add = true;
			foreach (TagData td in currentTags){
				if (td.tagName == groupName){
					add = false;
				}//if
			}//foreach
			
			if (add){
				TagsController.Instance.AddTagToGOs(groupName, ObvoRa.CASelection.use.selection);
				NotificationCenter.DefaultCenter().PostNotification(this, "EditGroupList_AddTagToGOs");
			}else{
				TagsController.Instance.RemoveTagsFromGOs(groupName, ObvoRa.CASelection.use.selection);
				NotificationCenter.DefaultCenter().PostNotification(this, "EditGroupList_RemoveTagToGOs");
			}//if/else

			UpdateGroupWidgets();
		}//HandleGroupClick
		
		
		void SetupDoneButton(){
			
			GameObject go = InspectorController.use.AddWidget(InspectorController.use.doneButtonePrefab);
			doneButton = go.GetComponent<InspectorDoneButton>();
			go.transform.localPosition = new Vector3(0f ,0f ,0f);
			
			doneButton.ClickOnDone += ClickOnDone;
			
			UIWidget w = go.GetComponent<UIWidget>();
			w.alpha = 0f;
			myWidgets.Add(w);
			
		}//SetupDoneButton
		
		
		void ClickOnDone(){
			
			InspectorController.use.showGroupEditListInspector = false;
			
		}//ClickOnDone
		
		
	}//Inspector_EditGroupList
}//namespace
