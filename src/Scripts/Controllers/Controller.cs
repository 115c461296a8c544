using UnityEngine;

namespace PelteTo
{
	/// <summary>
	/// As static objects that persist between scenes, Controller classes create a _ControllerRoot 
	/// GameObject that these controllers are located on during runtime.
	/// </summary>
	public class Controller : MonoBehaviour
	{
		/// <summary>
		/// Reference to the current rootGO.
		/// </summary>
		private static GameObject _rootGO;
		
		/// <summary>
		/// Is application currently shutting down?
		/// </summary>
		protected static bool ApplicationShuttingDown = false;
		
		/// <summary>
		/// The persistent GameObject the controllers live on; found by tag or created on first access.
		/// Returns null while the application is shutting down.
		/// </summary>
		public static GameObject rootGO
		{
			get
			{
				if(ApplicationShuttingDown)
				{
					return null;
				}
				if(_rootGO == null)
				{
					_rootGO = GameObject.FindGameObjectWithTag("ControllerRoot");
					if(_rootGO == null)
					{
						_rootGO = new GameObject("_ControllerRoot");
						_rootGO.tag = "ControllerRoot";
					}
					DontDestroyOnLoad(_rootGO);
				}
				return _rootGO;
			}
		}
		
		void Start()
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
		}
		
		void OnApplicationQuitNotification()
		{
			ApplicationShuttingDown = true;
		}
	}
}
