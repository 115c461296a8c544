/*
 * Stores each group as a list of ID strings and turns GameObjects into IDs, or back, through
 * SceneObjectController. LinkGOs merges groups so that any group it builds holds at least two IDs,
 * and no group shares an ID with the groups it merged. GetGroup finds an ID's group by a linear
 * scan that stops at the first match. GetLinkedData and SetToLinkDataList copy the groups out to,
 * and back from, the saved form.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
	/// <summary>
	/// Keeps the groups of linked scene objects (by SceneObject ID) that are selected and moved together.
	/// </summary>
	public class LinkedObjectController : Controller
	{
		static LinkedObjectController _use;
		
		List<List<string>> _linkedGroups = new List<List<string>>();
		
		public static LinkedObjectController use
		{
			get
			{
				// Unity's bool test on the component is also false once it has been destroyed, so
				// a new one is added.
				if(!_use)
				{
					if(rootGO == null)
					{
						return null;
					}
					_use = rootGO.AddComponent<LinkedObjectController>();
				}
				return _use;
			}
		}
		
		public int linkedGroupCount
		{
			get{return _linkedGroups.Count;}
		}
		
		/// <summary>
		/// True only when every ID shares the group of the first one: with {A,B,C}, [A,C] is linked
		/// and [A,D] is not; an empty list is false.
		/// </summary>
		public bool AreGOsLinked(List<GameObject> gos)
		{
			List<string> ids = SceneObjectController.use.GetIDsForGOs(gos);
			if(ids.Count == 0)
			{
				return false;
			}
			
			List<string> group = GetGroup(ids[0]);
			if(group == null)
			{
				return false;
			}
			
			foreach(string id in ids)
			{
				if(group.Contains(id) == false)
				{
					return false;
				}
			}
			return true;
		}
		
		public void LinkGOs(List<GameObject> gos)
		{
			List<string> newGroup = new List<string>();
			foreach(string id in SceneObjectController.use.GetIDsForGOs(gos))
			{
				// an object already in a group brings its group along
				List<string> group = GetGroup(id);
				if(group != null)
				{
					// With groups {A,B}, linking [B,C] removes {A,B}, copies A and B in, adds C
					// and stores {A,B,C}. A second ID from a removed group then finds no group,
					// and the Contains check stops it being added twice.
					_linkedGroups.Remove(group);
					foreach(string groupID in group)
					{
						if(newGroup.Contains(groupID) == false)
						{
							newGroup.Add(groupID);
						}
					}
				}
				else if(newGroup.Contains(id) == false)
				{
					newGroup.Add(id);
				}
			}
			
			// A single unlinked object gives a one-ID list, which is not stored.
			if(newGroup.Count > 1)
			{
				_linkedGroups.Add(newGroup);
			}
		}
		
		public void UnlinkGOs(List<GameObject> gos)
		{
			foreach(string id in SceneObjectController.use.GetIDsForGOs(gos))
			{
				List<string> group = GetGroup(id);
				if(group == null)
				{
					continue;
				}
				group.Remove(id);
				// A group left with one member is dropped: unlinking A and B from {A,B,C} leaves
				// {C}, which goes.
				if(group.Count < 2)
				{
					_linkedGroups.Remove(group);
				}
			}
		}
		
		public void UnlinkAll()
		{
			_linkedGroups.Clear();
		}
		
		public List<GameObject> GetLinkedGOs(GameObject go)
		{
			List<GameObject> linkedGOs = new List<GameObject>();
			
			SceneObject so = go.GetComponent<SceneObject>();
			List<string> group = (so != null) ? GetGroup(so.myID) : null;
			if(group != null)
			{
				foreach(GameObject linkedGO in SceneObjectController.use.GetGOsByID(group))
				{
					// The passed object is kept even if inactive; the other members are kept only
					// if active.
					if(linkedGO == go || linkedGO.activeSelf == true)
					{
						linkedGOs.Add(linkedGO);
					}
				}
			}
			
			// The result always holds go, even when it has no SceneObject or group.
			if(linkedGOs.Contains(go) == false)
			{
				linkedGOs.Add(go);
			}
			return linkedGOs;
		}
		
		public List<LinkedObjectsData> GetLinkedData()
		{
			List<LinkedObjectsData> data = new List<LinkedObjectsData>();
			foreach(List<string> group in _linkedGroups)
			{
				LinkedObjectsData linkData = new LinkedObjectsData();
				linkData.linkedObjectIDs = new List<string>(group);
				data.Add(linkData);
			}
			return data;
		}
		
		public void SetToLinkDataList(List<LinkedObjectsData> linkDataList)
		{
			_linkedGroups.Clear();
			foreach(LinkedObjectsData linkData in linkDataList)
			{
				// Entries with fewer than two IDs are skipped, and the IDs are copied so that
				// later edits to the saved data leave the groups alone.
				if(linkData.linkedObjectIDs.Count > 1)
				{
					_linkedGroups.Add(new List<string>(linkData.linkedObjectIDs));
				}
			}
		}
		
		List<string> GetGroup(string id)
		{
			foreach(List<string> group in _linkedGroups)
			{
				if(group.Contains(id) == true)
				{
					return group;
				}
			}
			return null;
		}
	}
}
