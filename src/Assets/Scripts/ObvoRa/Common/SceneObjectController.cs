/*
 * Keeps a lookup from string IDs to scene GameObjects and tracks which IDs are still waiting to be
 * made active. Register and UnRegister fill the lookup. The activation methods update the pending
 * list and the public activeObjectIDs list, then raise OnActiveListChange. SetGOActive removes one
 * pending ID at a time and posts AllSceneObjectsArePresent once nothing is left pending.
 * ClearScene hides every registered object, sends it back to its home pose and raises OnListClear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PelteTo
{
	public class SceneObjectController : Controller
	{
		public event Action OnActiveListChange;
		public event Action OnListClear;
		
		static SceneObjectController _use;
		
		Dictionary<string, GameObject> _lookup = new Dictionary<string, GameObject>();
		
		List<string> _objectToSetActive = new List<string>();
		
		public List<string> activeObjectIDs = new List<string>();
		
		/// <summary>
		/// Created on first access as a component on rootGO. The Unity bool comparison also treats
		/// a destroyed component as missing, so a new one is added. Returns null while rootGO is
		/// null.
		/// </summary>
		public static SceneObjectController use
		{
			get
			{
				if(_use == false)
				{
					if(rootGO == null)
					{
						return null;
					}
					_use = rootGO.AddComponent<SceneObjectController>();
				}
				return _use;
			}
		}
		
		/// <summary>
		/// Returns a copy, so callers cannot change the pending list through it.
		/// </summary>
		public List<string> objectToSetActive
		{
			get
			{
				List<string> retval = new List<string>(_objectToSetActive);
				return retval;
			}
		}
				
		public List<GameObject> GetAllActiveSceneGOs()
		{
			List<GameObject> activeGOs = new List<GameObject>();
			
			foreach(GameObject go in _lookup.Values)
			{
				if(go.activeSelf == true)
				{
					activeGOs.Add(go);
				}
			}
			
			return activeGOs;
		}
		
		/// <summary>
		/// Linear search over the lookup. Returns string.Empty when the object is not registered.
		/// </summary>
		public string GetIDForGO(GameObject go)
		{
			foreach(string key in _lookup.Keys)
			{
				if(_lookup[key] == go)
				{
					return key;
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Results follow the lookup's enumeration order, not the order of gos, and unregistered
		/// objects produce no ID.
		/// </summary>
		public List<string> GetIDsForGOs(List<GameObject> gos)
		{
			List<string> ids = new List<string>();
			foreach(string key in _lookup.Keys)
			{
				if(gos.Contains(_lookup[key]) == true)
				{
					ids.Add(key);
				}
			}
			return ids;
		}
		
		public GameObject GetGOByID(string ID)
		{
			GameObject go = null;
			if(string.IsNullOrEmpty(ID) == true)
			{
				return go;
			}
			_lookup.TryGetValue(ID, out go);
			return go;
		}
		
		public List<GameObject> GetGOsByID(List<string> IDs)
		{
			List<GameObject> gos = new List<GameObject>();
			foreach(string id in IDs)
			{
				GameObject go = GetGOByID(id);
				if(go != null)
				{
					gos.Add(go);
				}
			}
			
			return gos;
		}
		
		public List<string> GetActiveObjects()
		{
			List<string> activeObjects = new List<string>();
		
			foreach(string key in _lookup.Keys)
			{
				GameObject go = _lookup[key] as GameObject;
				if(go.activeSelf == true)
				{
					activeObjects.Add(key);
				}
			}
			
			return activeObjects;
		}
		
		/// <summary>
		/// Works on a copy of the argument and appends IDs that are already active. For example,
		/// passing [A] while B is active makes the pending list [A, B].
		/// </summary>
		public void SetActiveObjectList(List<string> activeObjectList)
		{
			// sets Game Objects to active state;
			activeObjectList = new List<string>(activeObjectList);
			List<string> currentActiveObjects = GetActiveObjects();
			
			foreach(string id in currentActiveObjects)
			{
				if(activeObjectList.Contains(id) == false)
				{
					activeObjectList.Add(id);
				}
			}
			
			_objectToSetActive = activeObjectList;
			this.activeObjectIDs	= new List<string>(activeObjectList);
			
			if(OnActiveListChange != null)
			{
				OnActiveListChange();
			}
		}
		
		public void AddObjectToActiveList(string id)
		{
			if(_objectToSetActive.Contains(id) == false)
			{
				_objectToSetActive.Add(id);
				activeObjectIDs.Add(id);
				// Passing null excludes nothing, so every currently active ID is also queued as
				// pending.
				AddActiveObjectsToPending(null);
				
				if(OnActiveListChange != null)
				{
					OnActiveListChange();
				}
			}
		}
		
		public void RemoveObjectFromActiveList(string id)
		{
			// Passing id as the exception keeps the removed object out of pending, even if it is
			// still active in the scene.
			if(_objectToSetActive.Contains(id) == true || activeObjectIDs.Contains(id) == true)
			{
				_objectToSetActive.Remove(id);
				activeObjectIDs.Remove(id);
				AddActiveObjectsToPending(id);
				
				if(OnActiveListChange != null)
				{
					OnActiveListChange();
				}
				
			}
		}
		
		private void AddActiveObjectsToPending(string exceptID)
		{
			foreach(string activeID in GetActiveObjects())
			{
				if(activeID != exceptID && _objectToSetActive.Contains(activeID) == false)
				{
					_objectToSetActive.Add(activeID);
				}
			}
		}
		
		public void SetObjectActiveState(string id, bool setActive)
		{
			if(setActive == true)
			{
				AddObjectToActiveList(id);// add
			}
			else
			{
				RemoveObjectFromActiveList(id);// remove
			}
		}
		
		/// <summary>
		/// Returns true only when id was pending, and consumes that entry. The notification fires
		/// whenever the pending list is empty afterwards, even if id was not pending.
		/// </summary>
		public bool SetGOActive(string id)
		{		
			bool makeActive = false;
			if(_objectToSetActive.Contains(id) == true)
			{
				_objectToSetActive.Remove(id);
				makeActive = true;
			}
			
			if(_objectToSetActive.Count == 0)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "AllSceneObjectsArePresent");
			}
			
			return makeActive;
		}
		
		public void RemoveGOsFromScene(List<GameObject> gos)
		{
			// delete them from the scene with undo
			List<string> ids = new List<string>();
			foreach(GameObject go in gos)
			{
				// Objects without a SceneObject are still hidden but are left out of the undo
				// record.
				SceneObject so = go.GetComponent<SceneObject>() as SceneObject;
				if(so != null)
				{
					ids.Add(so.myID);
				}
				go.SetActive(false);
			}
			
			DeleteObjUndo undo = new DeleteObjUndo(ids);
			undo.RegisterUndo();
			
		}
		
		public void ClearScene()
		{
			_objectToSetActive.Clear();
			activeObjectIDs.Clear();
			foreach(GameObject go in _lookup.Values)
			{
				go.SetActive(false);
				
				PositionAndOrientation po = go.GetComponent<PositionAndOrientation>();
				
				if(po != null)
				{
					go.transform.position = po.homePosition;
					go.transform.rotation = po.homeRotation;
				}
			}
			
			if(OnListClear != null)
			{
				OnListClear();
			}
		}
		
		/// <summary>
		/// A duplicate id is ignored, so the first registered object keeps that ID.
		/// </summary>
		public void Register(string id, GameObject go)
		{
			if(_lookup.ContainsKey(id) == false)
			{
				_lookup.Add(id, go);
			}
		}
		
		public void UnRegister(string id)
		{
			_lookup.Remove(id);
		}
	}
}
