/*
 * Keeps track of all objects in the scene which must be visible or otherwise altered in appearance
 * Can also set all visible colors to white or opaque.
 * */
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;
using System;

namespace PelteTo
{
	/// <summary>
	/// Controller monitors certain behaviours for backwards compatibility
	/// </summary>
	public class AppearanceController : Controller
	{
		static private AppearanceController _use;
		/// <summary>
		/// The visible layer name.
		/// In cases where visible objects are hidden from a camera rather than tags, this is the layer name used when visible in a cue/pass
		/// </summary>
		public string visibleLayerName;
		/// <summary>
		/// The hidden layer name.
		/// In cases where visible objects are hidden from a camera rather than tags, this is the layer name used when NOT visible in a cue/pass
		/// </summary>
		public string hiddenLayerName;

		/// <summary>
		/// The undo action stored by BufferUndoState, waiting to be registered
		/// </summary>
		public Appearance_Undo bufferedUndoAction;

		private Dictionary<GameObject, Appearance> appearanceLookup = new Dictionary<GameObject, Appearance>();

		public static new AppearanceController use
		{
			get
			{
				if (!_use)
				{
					if (Controller.rootGO == null)
					{
						return null;
					}
					_use = Controller.rootGO.AddComponent<AppearanceController>();
				}
				return _use;
			}
		}

		/// <summary>
		/// Gets the visible layer by name.
		/// </summary>
		/// <value>The visible layer.</value>
		public int visibleLayer
		{
			get
			{
				return LayerMask.NameToLayer(visibleLayerName);
			}
		}

		/// <summary>
		/// Gets the hidden layer by name.
		/// </summary>
		/// <value>The hidden layer.</value>
		public int hiddenLayer
		{
			get
			{
				return LayerMask.NameToLayer(hiddenLayerName);
			}
		}

		void Awake()
		{
			_use = this;
		}

		/// <summary>
		/// Register the Appearance with its gameObject as key
		/// </summary>
		/// <param name="po">object to register</param>
		public void Register(Appearance po)
		{
			appearanceLookup.Add(po.gameObject, po);
		}

		/// <summary>
		/// Unregister the Appearance with its gameObject as key
		/// </summary>
		/// <param name="po">object to unregister</param>
		public void Unregister(Appearance po)
		{
			appearanceLookup.Remove(po.gameObject);
		}

		public Appearance GetAppearance(GameObject go)
		{
			Appearance appearance = null;
			appearanceLookup.TryGetValue(go, out appearance);
			return appearance;
		}

		/// <summary>
		/// Gets the game objects with alpha above zero.
		/// </summary>
		/// <returns>The game objects that are visible (alpha > 0) and are currently active.</returns>
		public List<GameObject> GetAllVisibleObjects()
		{
			List<GameObject> temp = new List<GameObject>();
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				Appearance po = appearanceLookup[go];
				if (po.myData.color.a > 0)
				{
					temp.Add(go);
				}
			}
			return temp;
		}

		/// <summary>
		/// Gets all appearance data for entries that aren't white or (currently) inactive
		/// </summary>
		/// <returns>The non-white appearance data where the game objects are active.</returns>
		public List<AppearanceData> GetAllNonWhiteAppearanceData()
		{
			List<AppearanceData> toReturn = new List<AppearanceData>();
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				AppearanceData ad = appearanceLookup[go].myData;
				if (ad.color != Color.white)
				{
					toReturn.Add(ad);
				}
			}

			return toReturn;
		}

		/// <summary>
		/// Gets all appearance data for active objects.
		/// </summary>
		/// <returns>The appearance data all.</returns>
		public List<AppearanceData> GetAllAppearanceData()
		{
			List<AppearanceData> toReturn = new List<AppearanceData>();
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				toReturn.Add(appearanceLookup[go].myData);
			}

			return toReturn;
		}

		/// <summary>
		/// Gets the number of active objects which have a non-white colour
		/// </summary>
		/// <returns>The filled count.</returns>
		public int GetFilledCount()
		{
			int total = 0;
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				Appearance po = appearanceLookup[go];
				Color col = po.myData.color;
				if (col.r < 0.99f || col.g < 0.99f || col.b < 0.99f)   //not white - allow for floating point errors
				{
					total += 1;
				}
			}
			return total;
		}

		/// <summary>
		/// Gets the number of active objects which have non-opaque alpha
		/// </summary>
		/// <returns>The non-opaque count.</returns>
		public int GetNonOpaqueCount()
		{
			int total = 0;
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				Appearance po = appearanceLookup[go];
				Color col = po.myData.color;
				if (col.a < 1)
				{
					total += 1;
				}
			}
			return total;
		}

		/// <summary>
		/// Sets the color of input gameobjects.
		/// </summary>
		/// <param name="color">Color to change to.</param>
		/// <param name="gos">List of game objects to change.</param>
		/// <param name="keepAlpha">If set to <c>true</c> the alpha val in the input color is ignored, and the current alpha of the appearance used instead.</param>
		public void SetColor(Color color, List<GameObject> gos, bool keepAlpha = true)
		{
			List<AppearanceData> toChange = new List<AppearanceData>();
			List<GameObject> modGOs = new List<GameObject>();
			foreach (GameObject go in gos)
			{
				Appearance po = GetAppearance(go);
				if (po == null)
				{
					continue;
				}
				AppearanceData ad = po.myData;
				if(ad.color != color)
				{
					float alpha = ad.color.a; //store current alpha before the color is replaced below
					ad.color = color;
					if (keepAlpha)
					{
						//use existing alpha value for new color
						ad.color.a = alpha;
					}
					toChange.Add(ad);
					modGOs.Add (go);
				}
			}

			if(toChange.Count == 0){
				return;
			}
			//undo only stores the gameobjects that need to undo as a result of this command
			BufferUndoState(modGOs);
			bufferedUndoAction.RegisterUndo();
			BroadcastChange(toChange);
		}

		/// <summary>
		/// Sets the alpha value of the input gameobjects.
		/// </summary>
		/// <param name="alpha">Alpha value to change to (0 - 1).</param>
		/// <param name="gos">List of game objects to change.</param>
		public void SetAlpha(float alpha, List<GameObject> gos, bool registerUndo = true)
		{
			List<AppearanceData> toChange = new List<AppearanceData>();
			List<GameObject> modGOs = new List<GameObject>();
			foreach (GameObject go in gos)
			{
				Appearance po = GetAppearance(go);
				if (po == null)
				{
					continue;
				}
				if(po.myData.color.a != alpha)
				{
					AppearanceData ad = po.myData.Copy();
					ad.color.a = alpha;
					toChange.Add(ad);
					modGOs.Add (go);
				}
				
			}

			//undo only stores the gameobjects that need to undo as a result of this command.
			//also option to not register undo as this gets called when setting defaults
			if (registerUndo)
			{
				BufferUndoState(modGOs);
				bufferedUndoAction.RegisterUndo();
			}
		
			BroadcastChange(toChange);
		}

		/// <summary>
		/// Sets to opaque.
		/// Only sets alpha to opaque (doesn't set color)
		/// </summary>
		public void SetAllOpaque()
		{
			List<AppearanceData> toChange = new List<AppearanceData>();
			List<GameObject> modGOs = new List<GameObject>();
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				Appearance po = appearanceLookup[go];
				Color col = po.myData.color;
				if (col.a < 0.99f)   //not opaque - allow for floating point errors
				{
					AppearanceData ad = po.myData;
					ad.color.a = 1;
					toChange.Add(ad);
					modGOs.Add (go);
				}
			}

			if(toChange.Count == 0){
				return;
			}
			BufferUndoState(modGOs);
			bufferedUndoAction.RegisterUndo();
			BroadcastChange(toChange);
		}

		/// <summary>
		/// Sets all non-white pieces to white
		/// Uses previous alpha already in the appearance data
		/// </summary>
		public void SetAllWhite()
		{
			List<AppearanceData> toChange = new List<AppearanceData>();
			List<GameObject> modGOs = new List<GameObject>();
			foreach (GameObject go in appearanceLookup.Keys)
			{
				if (!go.activeSelf)
				{
					continue;
				}
				Appearance po = appearanceLookup[go];
				Color col = po.myData.color;
				if (col.r < 0.99f || col.g < 0.99f || col.b < 0.99f)   //not white - allow for floating point errors
				{
					AppearanceData ad = po.myData;
					ad.color = Color.white;
					ad.color.a = col.a;

					toChange.Add(ad);
					modGOs.Add (go);
				}
			}

			if(toChange.Count == 0){
				return;
			}
			BufferUndoState(modGOs);
			bufferedUndoAction.RegisterUndo();
			BroadcastChange(toChange);
		}

		/// <summary>
		/// Buffer the undo state.
		/// Stores the state of gameobjects in bufferedUndoAction
		/// </summary>
		/// <param name="gos">List of gameobjects whose current state we want to store.</param>
		public void BufferUndoState(List<GameObject> gos)
		{
			bufferedUndoAction = new Appearance_Undo(gos);
		}

		/// <summary>
		/// Registers the stored bufferedUndoAction
		/// </summary>
		public void RegisterBufferedUndo()
		{
			bufferedUndoAction.RegisterUndo();
		}

		/// <summary>
		/// Broadcast a change to the objects in change list
		/// </summary>
		/// <param name="toChange">List of data to change.</param>
		private void BroadcastChange(List<AppearanceData> toChange)
		{
			if (toChange.Count > 0)
			{
				NotificationCenter.DefaultCenter().PostNotification(this, "SetObjectsColor", toChange);
			}
		}
	}


}
