/*
 * Describes one clip played by CSAnimationManager_Rigged: display label, clip name, duration and
 * whether its button is shown.
 */
using UnityEngine;

public class CSModelAnimation : MonoBehaviour
{
	
	public string displayName;
	public string animationName;
	
	public float duration;
	
	public bool triggerable;
	
	private bool _isActive;
	public bool isActive
	{
		get { return _isActive; }
		set { this._isActive = value; }
	}
}
