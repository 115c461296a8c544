/*
 * Gives a scene GameObject an ID made of a bundle name, a tab and the object name, and registers
 * it with SceneObjectController. The object is switched on or off as that controller's pending
 * list is consumed. Each switch posts SceneObjectAdded or SceneObjectRemoved with the ID.
 */
using UnityEngine;
using PelteTo;

namespace PelteTo
{
	public class SceneObject : MonoBehaviour 
	{
		string _myID = string.Empty;
		
		public bool forceActive = false;
		
		public string myID
		{
			get
			{
				// The ID is built once from the parent's AssetName. When the parent has none, it
				// stays empty and is retried on each read.
				if(_myID == string.Empty)
				{
					AssetName an = transform.parent.GetComponent<AssetName>() as AssetName;
					
					if(an != null)
					{
						_myID = an.GetID(gameObject);
					}
					
					if(_myID == string.Empty)
					{
						Debug.LogWarning(gameObject.name + " is having trouble getting it's object ID");
					}
				}
				
				return _myID;
			}
			set
			{
				_myID = value;
			}
		}
		
		public static string GetBundle(string id)
		{
			// The ID needs exactly two tab-separated parts. An ID made of bundleA, a tab and partB
			// gives bundleA here and partB from GetGOName; any other shape logs a warning and
			// returns empty.
			string[] tokens = id.Split('\t');
			
			if(tokens.Length != 2)
			{
				Debug.LogWarning("Poorly formatted bundle ID: " + id);
				return string.Empty;
			}
			return tokens[0];
		}
		
		public static string GetGOName(string id)
		{
			string[] tokens = id.Split('\t');
			
			if(tokens.Length != 2)
			{
				Debug.LogWarning("Poorly formatted bundle ID: " + id);
				return string.Empty;
			}
			return tokens[1];
		}
		
		void Start()
		{
			if(SceneObjectController.use != null)
			{
				SceneObjectController.use.Register(myID, gameObject);
				SceneObjectController.use.OnActiveListChange += HandleOnActiveListChange;
				
				// True only if this ID was pending, and the call also removes it from the pending
				// list. forceActive overrides the result.
				bool setActive = SceneObjectController.use.SetGOActive(myID);
				
				if(forceActive == true)
				{
					setActive = true;
				}
				
				gameObject.SetActive(setActive);
				
				if(setActive == true)
				{
					NotificationCenter.DefaultCenter().PostNotification(this, "SceneObjectAdded", myID);
				}
				else
				{
					NotificationCenter.DefaultCenter().PostNotification(this, "SceneObjectRemoved", myID);
				}
			}
		}
		
		void OnDestroy()
		{
			if(SceneObjectController.use != null)
			{
				SceneObjectController.use.UnRegister(myID);
				SceneObjectController.use.OnActiveListChange -= HandleOnActiveListChange;
			}
		}
		
		void HandleOnActiveListChange ()
		{
			bool setActive = SceneObjectController.use.SetGOActive(myID);
		
			// Here forceActive applies only when this ID begins with the bundle part of the first
			// active ID.
			if(forceActive == true && MyRootActive() == true)
			{
				setActive = true;
			}
			
			// If nothing changes, there is no tag reset and no notification.
			if(setActive == gameObject.activeSelf)
			{
				return;
			}
			
			InitializeData initData = gameObject.GetComponent<InitializeData>();
			if(initData != null)
			{
				initData.ResetDefaultTags();
			}
			
			gameObject.SetActive(setActive);
			
			if(setActive == true)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "SceneObjectAdded", myID);
			}
			else
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "SceneObjectRemoved", myID);
			}
		}
		
		bool MyRootActive ()
		{
			if( SceneObjectController.use.activeObjectIDs.Count > 0)
			{
				string rootID = SceneObjectController.use.activeObjectIDs[0];
				
				string[] idComps = rootID.Split('\t');
				
				// This is a case-insensitive prefix test: a first active ID of Skull, a tab and
				// Jaw gives skull, which matches any ID beginning with skull.
				string rootName = idComps[0].ToLower();
				
				if( myID.ToLower().StartsWith(rootName) == true)
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
