/*
 * Draws a Play toggle that starts or stops the first CSAnimationManager_Rigged found, plus one
 * button for each triggerable clip, stacked 40 pixels apart, that requests that clip.
 */
using UnityEngine;

public class AnimationGUI :MonoBehaviour
{
	private bool playButtonState;
	
	private CSAnimationManager_Rigged animationManager;

	private void Start()
	{
		this.animationManager = FindObjectOfType(typeof(CSAnimationManager_Rigged)) as CSAnimationManager_Rigged;
	}
	
	private void OnGUI()
	{
		bool dummy = GUI.Toggle( new Rect( 10, 10, 200, 30 ), this.playButtonState, "Play" );
		// Acts only when the toggle changes, because OnGUI runs several times per frame.
		if ( dummy != this.playButtonState )
		{
			this.playButtonState = dummy;
			if ( this.playButtonState )
				this.StartCoroutine( this.animationManager.PlayAnimations() );
			else
				this.animationManager.StopAnimations();
		}
		
		GUI.enabled = this.playButtonState;

		float offset = 40;
		foreach ( CSModelAnimation animation in this.animationManager.animations )
		{
			if ( ! animation.triggerable )
				continue;

			dummy = GUI.Toggle( new Rect( 10, offset, 100, 30), animation.isActive, animation.displayName, "button" );
			// Only a press on an inactive clip sends a request; pressing the active one does
			// nothing.
			if ( dummy != animation.isActive && dummy == true )
				this.animationManager.RequestAnimation( animation );
			
			offset += 40;
		}
	}
}
