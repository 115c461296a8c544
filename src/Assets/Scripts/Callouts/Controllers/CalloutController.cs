/*
 * Keeps a registry from callout GameObject to Callout and turns edit requests into changed
 * CalloutData copies, recording undo before broadcasting "UpdateCallouts" or "DeleteCallouts" for
 * each callout to apply to itself. Creation goes through MakeCallout: data whose parent object
 * does not exist yet is queued in waitingForParent and retried when "SceneObjectAdded" names that
 * parent. A state transition only creates callouts missing from the registry, since existing ones
 * run their own transition. Every half second it posts "UpdateCalloutLeader".
 */
using UnityEngine;
using System.Collections.Generic;
using ObvoRa;

namespace PelteTo
{
	public class CalloutController : Controller
	{
		public event System.Action OnCalloutListChange;
		static CalloutController _use;
		/// <summary>
		/// Returns the instance set in Awake, or adds one to rootGO when none exists; it is null
		/// only while rootGO is null.
		/// </summary>
		public static CalloutController use
		{
			get
			{
				if (!_use)
				{
					if (rootGO == null)
						return null;
					_use = rootGO.AddComponent<CalloutController>();
				}
				return _use;
			}
		}

		public GameObject calloutPrefab;
		private Dictionary<GameObject, Callout> calloutLookup = new Dictionary<GameObject, Callout>();

		public float minCalloutSize = .2f, maxCalloutSize = 2;
		public int minFontSize = 12, maxFontSize = 64;

		public Callout lastCreatedCallout { get; set; }
		/// <summary>
		/// Listens for "PressOnAnatomy" and "DragOnAnatomy" only while the toggle's data is true.
		/// </summary>
		void MarkToggled(Notification n)
		{
			bool active = (bool)n.data;
			if (active)
			{
				NotificationCenter.DefaultCenter().AddObserver(this, "PressOnAnatomy");
				NotificationCenter.DefaultCenter().AddObserver(this, "DragOnAnatomy");
			}
			else
			{
				NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnAnatomy");
				NotificationCenter.DefaultCenter().RemoveObserver(this, "DragOnAnatomy");
			}
		}


		//-------------- Callout Methods -------------- 
		public Callout_Undo bufferedUndoAction;

		/// <summary>
		/// Undo is done in two steps: capture the callouts with BufferUndoState, then commit with
		/// RegisterBufferedUndo, which needs a prior buffer.
		/// </summary>
		public void BufferUndoState(List<GameObject> gos)
		{
			bufferedUndoAction = new Callout_Undo(gos);
		}
		public void RegisterBufferedUndo()
		{
			bufferedUndoAction.RegisterUndo();
		}

		public int calloutCount
		{
			get
			{
				return calloutLookup.Count;
			}
		}

		/// <summary>
		/// Registering the same GameObject twice replaces its Callout, and listeners are notified
		/// either way.
		/// </summary>
		public void Register(Callout callout, GameObject go)
		{
			if (calloutLookup.ContainsKey(go))
			{
				calloutLookup[go] = callout;
			}
			else
			{
				calloutLookup.Add(go, callout);
			}
			if (OnCalloutListChange != null) OnCalloutListChange();
		}

		public void UnRegister(GameObject go)
		{
			if (!calloutLookup.ContainsKey(go)) return;
			calloutLookup.Remove(go);
			if (OnCalloutListChange != null) OnCalloutListChange();
		}


		public void DeleteAllCallouts()
		{
			List<GameObject> calGoList = new List<GameObject>();
			foreach (GameObject go in calloutLookup.Keys)
			{
				calGoList.Add(go);
			}
			DeleteCallouts(calGoList);
		}

		/// <summary>
		/// GameObjects not in the registry are skipped; undo is recorded and the delete posted only
		/// when at least one callout matched.
		/// </summary>
		public void DeleteCallouts(List<GameObject> callouts)
		{
			List<CalloutData> calList = new List<CalloutData>();
			List<GameObject> deleteSave = new List<GameObject>();
			foreach(GameObject go in callouts)
			{ 
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;

				calList.Add(cal.myData);
				deleteSave.Add(go);
			}
			if(calList.Count > 0)
			{	
				// Built before the delete is posted, while the callouts still exist.
				CalloutDelete_Undo undoCalloutDelete = new CalloutDelete_Undo(deleteSave);
				undoCalloutDelete.RegisterUndo();

				NotificationCenter.DefaultCenter().PostNotification(this, "DeleteCallouts", calList);
			}
		}

		public void BumpSize(int dir, List<GameObject> calloutGOs)
		{
			List<CalloutData> calList = new List<CalloutData>();
			List<GameObject> savedGos = new List<GameObject>();
			// Each step is 0.05 in the direction of dir's sign, scaled by its magnitude.
			float delta = dir * .05f; // this could be in the range .05 to maybe .2 depending on need

			foreach(GameObject go in calloutGOs)
			{
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;
				CalloutData calData = cal.myData;
				float curSize = calData.size;
				float newSize = curSize + delta;
				// Limits size to 0.1–1; with size 0.98 and dir 1, 1.03 clamps to 1, and a callout
				// already at 1 is left out of the change.
				newSize = Mathf.Clamp(newSize, .1f, 1);

				if(newSize != curSize)
				{
					savedGos.Add(go);
					calData.size = newSize;
					calList.Add(calData);
				}
			}
			if(savedGos.Count > 0)
			{
				Callout_Undo undoCalloutSizeChange = new Callout_Undo((savedGos));
				undoCalloutSizeChange.RegisterUndo();

				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallouts", calList);
			}
		}

		/// <summary>
		/// Averages background alpha over the registered callouts only; for alphas 0.2 and 0.6 it
		/// returns 0.4.
		/// </summary>
		public float GetAlpha(List<GameObject> calloutGOs)
		{
			float alpha = 0;
			float count = 0;
			foreach(GameObject go in calloutGOs)
			{
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;
				alpha += cal.backgroundColor.a;
				count ++;
			}
			float val = alpha/count;
			return Mathf.Clamp(val, 0, 1);
		}

		public List<CalloutData> GetAllLandmarkDatas()
		{
			List<CalloutData> list = new List<CalloutData>();
			foreach(Callout cal in calloutLookup.Values)
				list.Add(cal.myData);
			return list;
		}
		public Callout GetCallout(GameObject go)
		{
			Callout cal = null;
			calloutLookup.TryGetValue(go, out cal);
			return cal;
		}
		/// <summary>
		/// Linear search by guid; returns null when no registered callout matches.
		/// </summary>
		public GameObject GetGOFromData(CalloutData data)
		{
			GameObject outGO = null;
			foreach(GameObject go in calloutLookup.Keys)
			{
				Callout cal = calloutLookup[go];
				System.Guid _guid = cal.guid;

				if(_guid.CompareTo(data.guid) == 0)
				{
					return go;
				}
			}
			return outGO;
		}
		/// <summary>
		/// Returns a fresh snapshot of the matching callout, or null.
		/// </summary>
		public CalloutData GetDataFromGUID(System.Guid guid)
		{
			CalloutData outGO = null;
			foreach(Callout cal in calloutLookup.Values)
			{
				System.Guid _guid = cal.guid;
				if(_guid.CompareTo(guid) == 0) 
				{
					return cal.myData;
				}
			}
			return outGO;
		}

		/// <summary>
		/// Only callouts whose colour differs are changed and covered by the undo entry.
		/// </summary>
		public void SetTextColor(Color color, List<GameObject> calloutGOs)
		{
			List<CalloutData> calList = new List<CalloutData>();
			List<GameObject> savedGos = new List<GameObject>();
			foreach(GameObject go in calloutGOs)
			{ 
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;
				CalloutData calData = cal.myData;
				if(calData.fontColor != color)
				{
					savedGos.Add(go);
					calData.fontColor = color;
					calList.Add(calData);
				}
			}
			if(savedGos.Count > 0)
			{
				Callout_Undo undoCalloutTextColor = new Callout_Undo((savedGos));
				undoCalloutTextColor.RegisterUndo();
				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallouts", calList);
			}
		}

		public void SetBGColor(Color color, List<GameObject> calloutGOs)
		{
			List<CalloutData> calList = new List<CalloutData>();
			List<GameObject> savedGos = new List<GameObject>();
			foreach(GameObject go in calloutGOs)
			{ 
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;
				CalloutData calData = cal.myData;
				if(calData.backgroundColor != color)
				{
					savedGos.Add(go);
					calData.backgroundColor = color;
					calList.Add(calData);
				}
			}
			if(savedGos.Count > 0)
			{
				Callout_Undo undoCalloutBGColor = new Callout_Undo((savedGos));
				undoCalloutBGColor.RegisterUndo();
				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallouts", calList);
			}
		}

		/// <summary>
		/// With registerUndo false the change is posted without an undo entry; when true the
		/// buffered action is replaced, covering every passed GameObject rather than only the
		/// changed ones.
		/// </summary>
		public void SetBGAlpha(float alpha, List<GameObject> calloutGOs, bool registerUndo = true)
		{
			List<CalloutData> calList = new List<CalloutData>();
			List<GameObject> savedGos = new List<GameObject>();
			foreach(GameObject go in calloutGOs)
			{ 
				Callout cal;
				if(!calloutLookup.TryGetValue(go, out cal)) continue;
				CalloutData calData = cal.myData;
				Color color = calData.backgroundColor;
				if(color.a != alpha)
				{
					color.a = alpha;
					savedGos.Add(go);
					calData.backgroundColor = color;
					calList.Add(calData);
				}
			}
			if(savedGos.Count > 0)
			{
				if(registerUndo)
				{
					BufferUndoState(calloutGOs);
					bufferedUndoAction.RegisterUndo();
				}
				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCallouts", calList);
			}
		}

		//-------------- Notification Methods -------------- 
		public List<CalloutData> waitingForParent = new List<CalloutData>();
		/// <summary>
		/// Rebuilds the waiting list, posting "MakeCallout" for entries whose parent ID matches the
		/// new object and keeping the rest.
		/// </summary>
		void SceneObjectAdded(Notification n)
		{
			if(waitingForParent.Count == 0) return;
			string parentID = (string)n.data;
			List<CalloutData> newWaitList = new List<CalloutData>();
			foreach(CalloutData data in waitingForParent)
			{
				if(data.parentObjectID == parentID)
					NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", data);
				else
					newWaitList.Add(data);
			}
			waitingForParent = newWaitList;
		}

		/// <summary>
		/// guid is set before myData because the Callout's data setter ignores data whose guid does
		/// not match its own.
		/// </summary>
		void MakeCallout(CalloutData data)
		{
			// check to make sure the parent exists
			GameObject testParent = SceneObjectController.use.GetGOByID(data.parentObjectID);
			if(testParent == null)
			{
				waitingForParent.Add(data);
				return;
			}

			// Check for preexisting callouts
			foreach (Callout c in calloutLookup.Values)
			{
				// Data that Compare reports as matching an existing callout creates nothing.
				if (c.myData.Compare(data))
				{
					return;
				}
			}

			GameObject go = Instantiate(calloutPrefab) as GameObject;
			Callout t_Callout = go.GetComponent<Callout>();
			t_Callout.guid = data.guid;
			t_Callout.myData = data;
			Register(t_Callout, go);
			lastCreatedCallout = t_Callout;
		}

		/// <summary>
		/// Unlike DeleteCallouts, this posts the delete without an undo entry and also drops
		/// callouts still waiting for a parent.
		/// </summary>
		void ClearCallouts()
		{
			List<CalloutData> calList = new List<CalloutData>();
			foreach(Callout call in calloutLookup.Values)
			{
				calList.Add(call.myData);
			}

			NotificationCenter.DefaultCenter().PostNotification(this, "DeleteCallouts", calList);
			waitingForParent.Clear();
		}

		void RestoreCallouts(Notification n)
		{
			List<CalloutData> data = (List<CalloutData>)n.data;
			foreach(CalloutData dat in data)
			{
				MakeCallout(dat);
			}
		}
		/// <summary>
		/// Replaces the whole set: the current callouts are deleted first, then each entry is
		/// requested through "MakeCallout".
		/// </summary>
		void SetCallouts(Notification n)
		{
			ClearCallouts(); // kill all current callouts first
			List<CalloutData> calList = (List<CalloutData>)n.data;
			foreach(CalloutData dat in calList)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", dat);
			}
		}

		void DoStateTransition(Notification n)
		{
			TransitionAnatomyState newState = (TransitionAnatomyState)n.data;
			foreach(CalloutData data in newState.finalState.callouts)
			{
				CalloutData dat = GetDataFromGUID(data.guid);
				if(dat == null)
				{
					NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", data);
				}
			}
		}

		void MakeCallout(Notification n)
		{
			CalloutData data = (CalloutData)n.data;
			MakeCallout(data);
		}

		void Awake ()
		{
			_use = this;
		}
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "MarkToggled");
			NotificationCenter.DefaultCenter().AddObserver(this, "MakeCallout");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetCallouts");
			NotificationCenter.DefaultCenter().AddObserver(this, "RestoreCallouts");
			NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
			NotificationCenter.DefaultCenter().AddObserver(this, "SceneObjectAdded");
		}
		

		float timer = 0;
		/// <summary>
		/// Accumulates frame time and posts "UpdateCalloutLeader" once it exceeds 0.5 seconds, then
		/// resets to zero and drops the overshoot.
		/// </summary>
		void Update()
		{
			timer += Time.deltaTime;
			if(timer > .5f)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "UpdateCalloutLeader");
				timer = 0;
			}
		}
	}
}
