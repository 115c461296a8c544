/*
 * Keeps one 3D callout's text, colours, size, parent and pose in its scene objects and exchanges
 * that state as CalloutData snapshots. Each property setter returns early when the value is
 * unchanged and otherwise raises OnCalloutChange. Outside changes arrive by notification:
 * "UpdateCallout"/"UpdateCallouts" entries and "DoStateTransition" final states are matched by
 * guid before being applied, while "DeleteCallouts" entries are matched by guid before fading out.
 * Start must run before any transition or delete, since it caches the CalloutTransition and
 * subscribes; OnDestroy unsubscribes and unregisters from CalloutController.
 */
using UnityEngine;
using System.Collections.Generic;
using ObvoRa;

namespace PelteTo
{
	public class Callout : MonoBehaviour
	{
		public UIInput myInput;
		public UISprite myBackground;
		public GameObject myLead;
		public GameObject labelPanel;

		public event System.Action OnCalloutChange;
		public event System.Action<bool> OnCalloutSelected;

		/// <summary>
		/// Starts at -1 and is updated only on a Backspace press, so deleting needs two presses
		/// seen with empty text: the first records 0, the second finds both values at 0.
		/// </summary>
		int previousTextLength = -1; //Used to detmonine when a BS happens in an empty callout.

		System.Guid _myGUID = System.Guid.Empty;

		/// <summary>
		/// The getter builds a fresh snapshot on each read, so editing the returned object changes
		/// nothing until it is assigned back.
		/// </summary>
		public CalloutData myData
		{
			get
			{
				return new CalloutData(this);
			}
			set
			{
				// Data for another guid is ignored, so guid must be set before the first
				// assignment, as CalloutController.MakeCallout does.
				if(guid.CompareTo(value.guid) != 0) // different ID's, ignore this data!
					return;

				// The parent is applied before the pose because rootPosition and rootRotation are
				// local to the transform's parent.
				parentID = value.parentObjectID;

				rootPosition = value.rootPosition;
				rootRotation = value.rootRotation;
				labelPosition = value.labelPosition;
				labelRotation = value.labelRotation;
				text = value.text;
				fontColor = value.fontColor;
				backgroundColor = value.backgroundColor;
				leadColor = value.leadColor;
				size = value.size;
			}
		}

		/// <summary>
		/// Filled from transform.parent on first read and kept afterwards.
		/// </summary>
		Transform _parentT = null;
		public Transform parentT
		{
			get
			{
				if(_parentT == null)
					_parentT = transform.parent;
				return _parentT;
			}
		}

		public System.Guid guid
		{
			get
			{
				return _myGUID;
			}
			set
			{
				_myGUID = value;
			}
		}

		string _parentID = "";
		public string parentID
		{
			get
			{
				return _parentID;
			}
			set
			{	
				if(value == _parentID) return; // didn't change!
				// An ID with no matching scene object leaves both the current parent and _parentID
				// unchanged.
				GameObject goo = SceneObjectController.use.GetGOByID(value);
				if(goo==null)
				{
					return;
				}
				else
				{
					transform.parent = goo.transform;
					_parentID = value;
				}
			}
		}

		public string text
		{
			get
			{
				return myInput.value;
			}
			set
			{
				if(value == myInput.value) return;
				myInput.value = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}

		public Color leadColor
		{
			get
			{
				return myLead.GetComponent<Renderer>().material.color;
			}
			set
			{
				if (value == myLead.GetComponent<Renderer>().material.color) return;
				myLead.GetComponent<Renderer>().material.color = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Color fontColor
		{
			get
			{
				return myInput.label.color;
			}
			set
			{
				if (value == myInput.label.color) return;
				myInput.label.color = value;
				// The active text colour is set as well, so the label keeps this colour while
				// being edited.
				myInput.activeTextColor = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Color backgroundColor
		{
			get
			{
				return myBackground.color;
			}
			set
			{
				if (value == myBackground.color) return;
				myBackground.color = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		float _mySize = .5f;
		public float size
		{
			get
			{
				return _mySize;
			}
			set
			{
				if (value == _mySize) return;
				_mySize = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		/// <summary>
		/// Stored on the label panel in world space and converted relative to parentT through
		/// Utilities, so snapshots stay correct when the parent moves.
		/// </summary>
		public Quaternion labelRotation
		{
			get
			{
				return Utilities.MakeQuaternionLocal(labelRotation_world, parentT);
			}
			set
			{
				if (value == Utilities.MakeQuaternionLocal(labelRotation_world, parentT)) return;
				labelPanel.transform.rotation = Utilities.MakeQuaternionGlobal(value, parentT);
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Quaternion labelRotation_world
		{
			get
			{
				return labelPanel.transform.rotation;
			}
			set
			{
				if (value == labelPanel.transform.rotation) return;
				labelPanel.transform.rotation = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Quaternion rootRotation
		{
			get
			{
				return transform.localRotation;
			}
			set
			{
				if (value == transform.localRotation) return;
				transform.localRotation = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Quaternion rootRotation_world
		{
			get
			{
				return transform.rotation;
			}
			set
			{
				if (value == transform.rotation) return;
				transform.rotation = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}

		/// <summary>
		/// Like labelRotation, kept in world space on the panel and read or written relative to
		/// parentT.
		/// </summary>
		public Vector3 labelPosition
		{
			get
			{
				return Utilities.MakeVectorLocal(labelPosition_world, parentT);
			}
			set
			{
				if (value == Utilities.MakeVectorLocal(labelPosition_world, parentT)) return;
				labelPanel.transform.position = Utilities.MakeVectorGlobal(value, parentT);
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Vector3 labelPosition_world
		{
			get
			{
				return labelPanel.transform.position;
			}
			set
			{
				if (value == labelPanel.transform.position) return;
				labelPanel.transform.position = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Vector3 rootPosition
		{
			get
			{
				return transform.localPosition;
			}
			set
			{
				if (value == transform.localPosition) return;
				transform.localPosition = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}
		public Vector3 rootPosition_world
		{
			get
			{
				return transform.position;
			}
			set
			{
				if (value == transform.position) return;
				transform.position = value;
				if(OnCalloutChange != null) OnCalloutChange();
			}
		}

		//-------------------------------------

		bool IsMyData(CalloutData data)
		{
			if(data.id >= 0)
			{
				if(myData.guid.CompareTo(data.guid) != 0) return false;
			}
			else
			{
				if(myData.guid.CompareTo(data.guid) != 0) return false;
			}
			return true;
		}

		bool mIsSelected = false;
		bool hasFlipped = false;
		CalloutTransition myTransition;

		/// <summary>
		/// Removes the object from the selection before destroying it.
		/// </summary>
		void Subuku()
		{
			CASelection.use.Remove(this.gameObject);
			Destroy(this.gameObject);
		}
		public void OnInputSubmit()
		{
			CASelection.use.Clear();
		}

		/// <summary>
		/// Losing focus with empty text posts a delete for this callout and clears the selection.
		/// </summary>
		void OnInputSelect(GameObject go, bool isSelected)
		{
			if (!isSelected && myInput.value.Length == 0)
			{
				List<CalloutData> list = new List<CalloutData>();
				list.Add(myData);
				NotificationCenter.DefaultCenter().PostNotification (this, "DeleteCallouts", list);
				CASelection.use.Clear();
			}
		}

		void Start ()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "SelectionHasChanged");
			NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
			NotificationCenter.DefaultCenter().AddObserver(this, "UpdateCallouts");
			NotificationCenter.DefaultCenter().AddObserver(this, "DeleteCallouts");
			NotificationCenter.DefaultCenter().AddObserver(this, "UpdateCallout");
			// Each keystroke edit is reported through OnTextChange as "CalloutTextChange".
			EventDelegate.Add(myInput.onChange, OnTextChange);
			CalloutController.use.Register(this, gameObject);
			myTransition = GetComponent<CalloutTransition>();
			myTransition.FadeIn(.3f);
			UIEventListener.Get(myInput.gameObject).onSelect += OnInputSelect;
		}

		void Update()
		{
			if(zSpaceController.use.isTracking)
			{
				// Aims the label at the eye position mirrored through the callout root, so the
				// panel's forward axis points away from the viewer; with the root at (0,0,0) and
				// the eye at (0,0,-5) the target is (0,0,5).
				labelPanel.transform.LookAt(2*transform.position - VRController.use.eyeCenterGO.transform.position, VRController.use.eyeCenterGO.transform.up);
			}
			else
			{
				labelPanel.transform.LookAt(2*transform.position - Camera.main.transform.position, Camera.main.transform.up);
			}

			// Label facing runs every frame, but the Backspace delete check runs only while
			// selected.
			if(!mIsSelected) return;
			if(Input.GetKeyDown(KeyCode.Backspace))
			{
				if(text.Length == 0 && previousTextLength == 0)
				{
					List<CalloutData> x = new List<CalloutData>();
					x.Add(myData);
					NotificationCenter.DefaultCenter().PostNotification(this, "DeleteCallouts", x);
				}
				previousTextLength = text.Length;
			}
		}

		void OnDestroy()
		{
			// Unsubscribing and unregistering are skipped once the controller is unavailable.
			if(CalloutController.use==null) return;
			NotificationCenter.DefaultCenter().RemoveObserver(this, "SelectionHasChanged");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "DoStateTransition");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "UpdateCallouts");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "DeleteCallouts");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "UpdateCallout");
			CalloutController.use.UnRegister(this.gameObject);
		}

		/// <summary>
		/// Unregisters at once so controller lookups stop finding this callout while it fades out.
		/// </summary>
		void DeleteCallouts(Notification n)
		{
			List<CalloutData> calList = (List<CalloutData>)n.data;
			foreach(CalloutData data in calList)
			{
				if(data.guid.CompareTo(guid) == 0)
				{
					CalloutController.use.UnRegister(this.gameObject);
					myTransition.FadeOut(.5f);
					return;
				}
			}
		}

		/// <summary>
		/// Every matching entry in the list is applied, so with duplicate guids the last one wins.
		/// </summary>
		void UpdateCallouts(Notification n)
		{
			List<CalloutData> calList = (List<CalloutData>)n.data;
			foreach(CalloutData data in calList)
			{
				if(data.guid.CompareTo(guid) == 0)
					myData = data;
			}
		}

		void UpdateCallout(Notification n)
		{
			CalloutData data = (CalloutData)n.data;
			if(data.guid.CompareTo(guid) == 0)
				myData = data;
		}

		/// <summary>
		/// OnCalloutSelected fires only when the selected state actually flips, and any non-callout
		/// selection counts as deselection.
		/// </summary>
		void SelectionHasChanged (Notification n) {
			if(CASelection.use.selectionType == CASelection.SelectionType.callout)
			{
				if(CASelection.use.selection.Contains(this.gameObject))
				{
					if(mIsSelected == false)
					{
						mIsSelected = true;
						if(OnCalloutSelected != null) OnCalloutSelected(mIsSelected);
					}
				}
				else if(!CASelection.use.selection.Contains(this.gameObject) && mIsSelected)
				{
					mIsSelected = false;
					if(OnCalloutSelected != null) OnCalloutSelected(mIsSelected);
				}
			}
			else if(mIsSelected)
			{
				mIsSelected = false;
				if(OnCalloutSelected != null) OnCalloutSelected(mIsSelected);
			}
		}

		void OnTextChange()
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "CalloutTextChange");
		}
		//----------- State Transition -------------

		CalloutData startData, finalData;
		/// <summary>
		/// Looks up this callout's entry in the final state; if several share its guid the last one
		/// is used.
		/// </summary>
		void DoStateTransition(Notification n)
		{
			TransitionAnatomyState newState = (TransitionAnatomyState)n.data;
			CalloutData finData = null;
			foreach(CalloutData data in newState.finalState.callouts)
			{
				if(IsMyData(data))
				{
					finData = data;
				}
			}

			if(finData == null)
			{
				// BroadcastMessage also reaches FadeOut handlers on child objects.
				BroadcastMessage("FadeOut", .3f);
				return;
			}

			if(newState.doImmediate)
			{
				// An immediate transition is routed through "UpdateCallout" so it is applied by
				// the same guid check as other updates.
				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallout", finData);
			}
			else
			{
				// A copy is taken because myData changes on every tween step while the start
				// values must stay fixed.
				startData = myData.Copy();
				finalData = finData;

				// Tweens a value from 0 to 1 over the transition duration, calling OnCalloutUpdate
				// each step and OnCalloutDone at the end.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", newState.transitionDuration, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "OnCalloutUpdate", "oncomplete", "OnCalloutDone"));
			}
		}

		/// <summary>
		/// Only label pose, colours and size are interpolated; root pose and parent keep their
		/// current values until OnCalloutDone.
		/// </summary>
		void OnCalloutUpdate(float val)
		{
			CalloutData newData = myData.Copy();
			newData.backgroundColor = Color.Lerp(startData.backgroundColor, finalData.backgroundColor, val);
			newData.fontColor = Color.Lerp(startData.fontColor, finalData.fontColor, val);
			newData.labelPosition = Vector3.Lerp(startData.labelPosition, finalData.labelPosition, val);
			newData.labelRotation = Quaternion.Slerp(startData.labelRotation, finalData.labelRotation, val);
			newData.leadColor = Color.Lerp(startData.leadColor, finalData.leadColor, val);
			newData.size = Mathf.Lerp(startData.size, finalData.size, val);
			// Text cannot be blended, so it switches halfway, at val > 0.5.
			if(val > .5f)
			{
				newData.text = finalData.text;
			}
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallout", newData);

		}

		/// <summary>
		/// Applies the exact final data, including root pose and parent, which the steps left
		/// untouched.
		/// </summary>
		void OnCalloutDone()
		{
			NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallout", finalData);
		}
	}
}
