/*
 * Keeps a registry from GameObjects to their PositionAndOrientation components and answers which
 * registered objects have left their default pose. PositionAndOrientation_Undo collects the myData
 * of the given objects when it is constructed, and on undo it posts a SetPositionAndOrientation
 * notification for each entry. Stick attaches each moved object to a new FollowTransform_Stick at
 * its current pose and registers one undo for the batch.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;

namespace PelteTo
{
	public class PositionAndOrientation_Undo
	{
		public List<PositionAndOrientationData> startPOData;
		
		public PositionAndOrientation_Undo(List<GameObject> gos)
		{
			startPOData = new List<PositionAndOrientationData>();
			
			// Objects with no registered component are skipped, so the undo covers only registered
			// ones.
			foreach(GameObject go in gos)
			{
				PositionAndOrientation po = PositionandOrientationController.use.GetPositionAndOrientation(go);
				if(po == null)
				{
					continue;
				}
				startPOData.Add(po.myData);
			}
		}
		
		public void RegisterUndo()
		{
			UndoManager.UndoActionDelegate del = new UndoManager.UndoActionDelegate(UndoAction);
			UndoManager.use.AddUndoAction(del);
		}
		public void UndoAction()
		{
			foreach(PositionAndOrientationData poData in startPOData)
			{
				NotificationCenter.DefaultCenter().PostNotification(PositionandOrientationController.use, "SetPositionAndOrientation", poData);
			}
		}
	}
}

public class PositionandOrientationController : PelteTo.Controller
{
	static PositionandOrientationController _use;
	
	/// <summary>
	/// Filled by Register and emptied by Unregister; each key is the component's own GameObject.
	/// </summary>
	Dictionary<GameObject, PositionAndOrientation> poLookup = new Dictionary<GameObject, PositionAndOrientation>();
	
	public static PositionandOrientationController use
	{
		get
		{
			if(!_use)
			{
				if(rootGO == null)
				{
					return null;
				}
				_use = rootGO.AddComponent<PositionandOrientationController>();
			}
			return _use;
		}
	}
	
	void Awake()
	{
		_use = this;
	}
	
	public List<PositionAndOrientationData> GetAllPositionAndOrientationData()
	{
		List<PositionAndOrientationData> data = new List<PositionAndOrientationData>();
		// Destroyed or inactive keys are skipped, so only active registered objects contribute
		// data.
		foreach(GameObject go in poLookup.Keys)
		{
			if(go == null || go.activeSelf == false)
			{
				continue;
			}
			data.Add(poLookup[go].myData);
		}
		return data;
	}
	
	public List<PositionAndOrientationData> GetAllMovedPositionAndOrientationData()
	{
		List<PositionAndOrientationData> data = new List<PositionAndOrientationData>();
		foreach(GameObject go in poLookup.Keys)
		{
			if(go == null || go.activeSelf == false)
			{
				continue;
			}
			PositionAndOrientation po = poLookup[go];
			bool inDefaultOrientation = po.isInDefaultPosAndOri;
			if(inDefaultOrientation == false)
			{
				data.Add(po.myData);
			}
		}
		return data;
	}
	
	public void Register(PositionAndOrientation po)
	{
		// Dictionary.Add throws if the same GameObject is registered twice.
		poLookup.Add(po.gameObject, po);
	}
	
	public void Unregister(PositionAndOrientation po)
	{
		poLookup.Remove(po.gameObject);
	}
	
	public PositionAndOrientation GetPositionAndOrientation(GameObject go)
	{
		PositionAndOrientation po = null;
		poLookup.TryGetValue(go, out po);
		return po;
	}
	
	public List<PositionAndOrientation> GetMovedObjects()
	{
		// Limits the check to the objects that AppearanceController reports as visible.
		List<GameObject> gos = AppearanceController.use.GetAllVisibleObjects();
		
		return GetMovedObjects(gos);
	}
	
	/// <summary>
	/// The result follows the order of the input list and leaves out unregistered and unmoved
	/// objects.
	/// </summary>
	public List<PositionAndOrientation> GetMovedObjects(List<GameObject> gos)
	{
		List<PositionAndOrientation> movedObjects = new List<PositionAndOrientation>();
		
		foreach(GameObject go in gos)
		{
			PositionAndOrientation po = GetPositionAndOrientation(go);
			
			if(po == null)
			{
				continue;
			}
			
			bool inDefaultOrientation = po.isInDefaultPosAndOri;
			if(inDefaultOrientation == false)
			{
				movedObjects.Add(po);
			}
		}
		return movedObjects;
	}
	
	public bool IsMoved(GameObject go)
	{
		// An unregistered object counts as not moved.
		PositionAndOrientation poController = GetPositionAndOrientation(go);
		if(poController == null)
		{
			return false;
		}
		return !poController.isInDefaultPosAndOri;
	}
	
	public void Stick(List<GameObject> gos)
	{
		List<GameObject> stuckGOs = new List<GameObject>();
		
		foreach(GameObject go in gos)
		{
			PositionAndOrientation po = GetPositionAndOrientation(go);
			
			if(po == null)
			{
				continue;
			}
			
			bool inDefaultOrientation = po.isInDefaultPosAndOri;
			if(inDefaultOrientation == false)
			{
				// A separate follower object is created for each moved object and initialised at
				// that object's current world position and rotation before Stick is called.
				GameObject poTransformGO = new GameObject("StickFollowTransform");
				
				FollowTransform_Stick poTransform = poTransformGO.AddComponent<FollowTransform_Stick>();
				
				Vector3 newPos = go.transform.position;
				poTransform.InitializeAt(newPos, go.transform.rotation);
				
				poTransform.Stick(go);
				
				
				stuckGOs.Add(go);
			}
		}
		// One undo is registered for the whole batch, and only when at least one object was stuck.
		if(stuckGOs.Count > 0)
		{
			PositionAndOrientation_Undo undo = new PositionAndOrientation_Undo(stuckGOs);
			undo.RegisterUndo();
		}
	}
}
