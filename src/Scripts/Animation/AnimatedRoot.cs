/*
 * Ties an Animator on this object to AnimationController's global play flag: the animator is
 * enabled while isPlayingAnimations is true and disabled otherwise, checked again whenever
 * OnPlayAnimationChange fires. On start it configures the animator, adds a SkinnedObject to every
 * child with a SkinnedMeshRenderer, applies the current flag once, waits a frame and then sets the
 * flag to true.
 */
using UnityEngine;
using System.Collections;

public class AnimatedRoot : MonoBehaviour {

	// =================================================================================================
	// Private
	// =================================================================================================

	// ---------------------------------------------
	private Animator myAnimator;

	// =================================================================================================
	// MonoBehaviour Functions
	// =================================================================================================
	
	// ---------------------------------------------
	// Start
	// ---------------------------------------------
	IEnumerator Start () {

		myAnimator = GetComponent<Animator>();
		myAnimator.updateMode = AnimatorUpdateMode.Normal;
		// AlwaysAnimate keeps the animator running even when its renderers are off-screen.
		myAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		
		SetupChildren();
		
		AnimationController.use.OnPlayAnimationChange += HandleOnPlayAnimationChange;		
		// Applies the current flag right away instead of waiting for the next event.
		HandleOnPlayAnimationChange();

		yield return null;	// allow Start() to trigger OnPlay, OnStop calls before AnimationController.use.isPlayingAnimations = true is set

		AnimationController.use.isPlayingAnimations = true;
	}

	// ---------------------------------------------
	// HandleOnPlayAnimationChange
	// ---------------------------------------------
	private void HandleOnPlayAnimationChange()
	{
		if(AnimationController.use.isPlayingAnimations == true)
		{
			OnPlay();
		}
		else
		{
			OnStop();
		}
	}
	
	// ---------------------------------------------
	// OnPlay
	// ---------------------------------------------
	private void OnPlay()
	{
		myAnimator.enabled = true;
	}
	
	// ---------------------------------------------
	// OnStop
	// ---------------------------------------------
	private void OnStop()
	{
		myAnimator.enabled = false;
	}

	// ---------------------------------------------
	// SetupChildren
	// ---------------------------------------------
	private void SetupChildren()
	{
		// Passing true includes inactive children, so hidden skinned meshes also get a
		// SkinnedObject.
		SkinnedMeshRenderer[] myChildren = GetComponentsInChildren<SkinnedMeshRenderer>(true);

		foreach(SkinnedMeshRenderer skinnedRenderer in myChildren)
		{
			skinnedRenderer.gameObject.AddComponent<SkinnedObject>();
		}
	}
}
