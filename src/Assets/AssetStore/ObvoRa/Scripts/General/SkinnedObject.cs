/*
 * Turns a skinned mesh into a static copy that can be switched in when animations stop. Awake
 * gives the object a MeshFilter, a MeshRenderer and a MeshCollider that share the skinned
 * renderer's mesh and materials, adding any that are missing. After that, the AnimationController
 * play flag decides which set is enabled: skinned rendering while animations play, and the static
 * mesh with its collider while they are stopped.
 */
using UnityEngine;

public class SkinnedObject : MonoBehaviour {

	public SkinnedMeshRenderer mySkinnedMeshRenderer;
	public MeshRenderer myMeshRender;
	public MeshCollider myCollider;
	
	private void Awake()
	{
		// Awake needs a SkinnedMeshRenderer on this object, because every later step reads its
		// mesh and materials.
		mySkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		
		MeshFilter myMeshFilter = gameObject.GetComponent<MeshFilter>();
		if(myMeshFilter == null)
		{
			myMeshFilter = gameObject.AddComponent<MeshFilter>();
		}
		myMeshFilter.sharedMesh = mySkinnedMeshRenderer.sharedMesh;
		
		myMeshRender = gameObject.GetComponent<MeshRenderer>();
		if(myMeshRender == null)
		{
			myMeshRender = gameObject.AddComponent<MeshRenderer>();
		}
		myMeshRender.materials = mySkinnedMeshRenderer.materials;
		
		myCollider = gameObject.GetComponent<MeshCollider>();
		if(myCollider == null)
		{
			myCollider = gameObject.AddComponent<MeshCollider>();
		}
		myCollider.sharedMesh = mySkinnedMeshRenderer.sharedMesh;
	}
	
	private void Start()
	{
		// Subscribing before the direct call keeps this object in step with later toggles, and the
		// direct call applies the state that already holds at start.
		AnimationController.use.OnPlayAnimationChange+= HandleOnPlayAnimationChange;
		HandleOnPlayAnimationChange();
	}
	
	private void HandleOnPlayAnimationChange()
	{
		if(AnimationController.use.isPlayingAnimations)
		{
			OnPlay();
		}
		else
		{
			OnStop();
		}	
	}
	
	private void OnPlay()
	{
		myCollider.enabled = false;
		myMeshRender.enabled = false;
		mySkinnedMeshRenderer.enabled = true;
	}
	
	/// <summary>
	/// An inactive object is left as it is, so its static renderer and collider stay off until a
	/// later change.
	/// </summary>
	private void OnStop()
	{
		if(!gameObject.activeSelf)
		{
			return;
		}
		myCollider.enabled = true;
		myMeshRender.enabled = true;
		mySkinnedMeshRenderer.enabled = false;
	}
}
