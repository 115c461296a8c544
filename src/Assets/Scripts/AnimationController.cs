/*
 * A singleton that holds the flag for whether animations play and raises OnPlayAnimationChange
 * whenever the flag changes. The first access creates its host GameObject. After the quit
 * notification it returns null rather than create a new one.
 */
using System;
using UnityEngine;

public class AnimationController : MonoBehaviour {
	protected static bool ApplicationShuttingDown = false;
	
	#region static
	private static AnimationController _use = null;
	/// <summary>
	/// Creates the controller on first access. Once the quit flag is set, it returns null rather
	/// than build a new object during shutdown.
	/// </summary>
	public static AnimationController use { get  {
			if (_use == null)
			{
				if (ApplicationShuttingDown)
				{
					return null;
				}

				GameObject callManager = new GameObject("_animationController");
				_use = callManager.AddComponent<AnimationController>();
			}
			return _use;
		} }
	#endregion
	
	#region vars
	private bool _isPlayingAnimations = true;
	public event Action OnPlayAnimationChange;
	public bool isPlayingAnimations{
		get{
			return _isPlayingAnimations;
		}
		// Setting the current value does nothing, so subscribers hear only real changes.
		set{
			if(value == _isPlayingAnimations)
			{
				return;
			}
			_isPlayingAnimations = value;
			if(OnPlayAnimationChange != null)
			{
				OnPlayAnimationChange();
			}
		}
	}
	#endregion
	
	#region methods
		#region unity
	/// <summary>
	/// The method's name matches the notification that Start registers for.
	/// </summary>
	private void OnApplicationQuitNotification()
	{
		ApplicationShuttingDown = true;
	}
	
	private void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
	}
	#endregion
	#endregion
}
