using UnityEngine;

namespace PelteTo
{
	/// <summary>
	/// A list of decent sized classes and methods that are loaded in on Start()
	/// As static objects that persist between scenes, Controller classes create a _ControllerRoot 
	/// GameObject that these controllers are located on during runtime.
	/// </summary>
	public class LoadCommonControllers : MonoBehaviour
	{
		/// <summary>
		/// Bool to determine if the load has started
		/// </summary>
		private static bool loadStarted = false;
		
		public virtual void Start ()
		{
			if(loadStarted)
				return;
			loadStarted = true;
			
			Log.Init();
			Version.Init();
			PathManager.Init();
			User.use.CheckForRememberMe();
			
			CyberDisplay.Init();
			
			ApplicationQuitController.Init();
		}
	}
}
