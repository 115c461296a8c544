/*
 * Tracks the combined world-space bounds of the active scene objects and reports their size as the
 * length of the half-diagonal. UpdateSceneOnLoad subscribes to the AllSceneObjectsArePresent
 * notification. CalculateBounds merges the renderer bounds, raises OnSceneBoundsChange and then
 * drops that subscription.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
	public class SceneSize : SpawnedSingleton
	{
		public event System.Action OnSceneBoundsChange;
		
		public Bounds sceneBounds = new Bounds(Vector3.zero, Vector3.zero);
		
		static SceneSize _use;
		
		/// <summary>
		/// Lazily adds the component to rootGO on first access, and returns null while rootGO is
		/// missing.
		/// </summary>
		public static SceneSize use
		{
			get
			{
				if(!_use)
				{
					if(rootGO == null)
					{
						return null;
					}
					_use = rootGO.AddComponent<SceneSize>();
				}

				return _use;
			}
		}
		
		/// <summary>
		/// This is the half-diagonal length: bounds from (0,0,0) to (2,2,1) have extents (1,1,0.5),
		/// which gives a size of 1.5.
		/// </summary>
		public float size
		{
			get
			{
				return sceneBounds.extents.magnitude;
			}
		}
		
		public void UpdateSceneOnLoad()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "AllSceneObjectsArePresent");
		}
		
		void AllSceneObjectsArePresent()
		{
		}
		
		/// <summary>
		/// Objects without a Renderer are skipped, and the rest are merged axis by axis into one
		/// min and one max. If no object has a Renderer, min and max stay at zero and the bounds
		/// collapse to a point at the origin.
		/// </summary>
		void CalculateBounds()
		{
			bool first = true;
			Vector3 min = Vector3.zero;
			Vector3 max = Vector3.zero;
			List<GameObject> activeObjects = SceneObjectController.use.GetAllActiveSceneGOs();
			foreach(GameObject go in activeObjects)
			{
				Renderer r = go.GetComponent<Renderer>();
				
				if(r == null)
				{
					continue;
				}
				else if(first == true)
				{
					min = r.bounds.min;
					max = r.bounds.max;
					first = false;
				}
				else
				{
					for(int i = 0; i < 3; ++i)
					{
						if(r.bounds.min[i] < min[i])
						{
							min[i] = r.bounds.min[i];
						}
						
						if(r.bounds.max[i] > max[i])
						{
							max[i] = r.bounds.max[i];
						}
					}
				}
			}
			
			sceneBounds = new Bounds(Vector3.zero, Vector3.zero);
			
			sceneBounds.min = min;
			sceneBounds.max = max;
			
			if(OnSceneBoundsChange != null)
			{
				OnSceneBoundsChange();
			}
			
			NotificationCenter.DefaultCenter().RemoveObserver(this, "AllSceneObjectsArePresent");
		}
	}
}
