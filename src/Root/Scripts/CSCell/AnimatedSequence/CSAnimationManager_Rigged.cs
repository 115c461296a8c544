/*
 * Plays a looped sequence of CSModelAnimation clips on this object's Animation component. It also
 * swaps each skinned child between its skinned renderer and a static MeshRenderer with a
 * MeshCollider. Awake builds the static copies and starts in the static, collidable setup.
 * PlayAnimations switches to the skinned renderers and runs DoAnimations every frame. DoAnimations
 * advances currentState when a clip's duration passes. StopAnimations switches back and clears
 * every isActive flag. RequestAnimation lets a GUI jump to a listed clip while playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CSCell;

public class CSAnimationManager_Rigged : MonoBehaviour
{
    private bool doAnimation;
    public bool DoAnimation
    {
        get { return this.doAnimation; }
        set { this.doAnimation = value; }
    }
    
    private float passedTime;
    public float PassedTime
    {
        get { return this.passedTime; }
        set { this.passedTime = value; }
    }
    
    public List<CSModelAnimation> animations;
    
    
    /// <summary>
    /// Index into animations of the clip being played; it is never checked against an empty list.
    /// </summary>
    private int currentState;
    public int CurrentState
    {
        get { return this.currentState; }
    }

	public bool randomMovementWhenIdle = true;
    
    ////////////////////////////////////////////////////////////////////////////////
    //                                  Dissection                                //
    ////////////////////////////////////////////////////////////////////////////////
	private List<ChildRenderersAndColliders> renderersAndColliders = new List<ChildRenderersAndColliders>();
	/// <summary>
	/// Wraps one child that has a SkinnedMeshRenderer and adds static MeshFilter, MeshCollider and
	/// MeshRenderer components built from the same shared mesh. The two setup methods turn on one
	/// side and turn off the other.
	/// </summary>
	public class ChildRenderersAndColliders
	{
		private GameObject _myGO;
		private MeshFilter _meshFilter;
		private MeshCollider _meshCollider;
		
		private SkinnedMeshRenderer _skinnedMeshRenderer;
		private MeshRenderer _meshRenderer;
		private OriginalPosition _myOriginalPosition;
			
		private Vector3 _preAnimationPostition;
		private bool hasBeenMoved;
		
		public ChildRenderersAndColliders( GameObject myGO)
		{
			this._myGO = myGO;
			this._skinnedMeshRenderer = this._myGO.GetComponent<SkinnedMeshRenderer>();
			
			this._meshFilter = this._myGO.AddComponent<MeshFilter>();
			// Uses the bind-pose shared mesh, so the static copy shows the unanimated shape, not
			// the current skinned pose.
			this._meshFilter.mesh = this._skinnedMeshRenderer.sharedMesh;
			
			this._meshCollider = this._myGO.AddComponent<MeshCollider>();
			this._meshCollider.sharedMesh = this._skinnedMeshRenderer.sharedMesh;
			
			this._meshRenderer = this._myGO.AddComponent<MeshRenderer>();
			this._meshRenderer.sharedMaterials = this._skinnedMeshRenderer.materials;
		}

		public bool readyForAnimation
		{
			get
			{
				// False until RecordPosAndStick has found an OriginalPosition component.
				if ( this._myOriginalPosition == null )
				{
					return false;
				}

				// If my GO doesn't exist in the view, then just return success!
				if ( ! this._myGO.active )
				{
					return true;
				}

				// Within 0.1 world units of its home position counts as back in place.
				if ( Vector3.Distance( this._myOriginalPosition.homePosition, this._myGO.transform.position ) < 0.1  )
				{
					return true;
				}

				return false;
			}
		}
		
		public void SetupForDissction()
		{
			this._skinnedMeshRenderer.enabled = false;
			this._meshCollider.enabled = true;
			this._meshRenderer.enabled = true;
		}
		public void SetupForAnimation()
		{
			this._skinnedMeshRenderer.enabled = true;
			this._meshCollider.enabled = false;
			this._meshRenderer.enabled = false;
		}
		
		public void RecordPosAndStick()
		{
			this._preAnimationPostition = this._myGO.transform.position;
			
			if ( this._myOriginalPosition == null )
				this._myOriginalPosition = this._myGO.GetComponent<OriginalPosition>();
			this.hasBeenMoved = false;
		}
	}
	
	public void Awake()
	{
		// Iterating a Transform visits only direct children, so deeper skinned meshes get no
		// static copy.
		foreach ( Transform child in this.transform )
		{
			SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();
			if ( smr == null )
				continue;
			
			ChildRenderersAndColliders dummy = new ChildRenderersAndColliders( child.gameObject );
			// Objects start in the dissection setup, with the static mesh and collider on, until
			// animation is requested.
			dummy.SetupForDissction();
			this.renderersAndColliders.Add( dummy );
		}	
	}
	
	//
	// Animation Script
	//
    public IEnumerator PlayAnimations()
    {
		// Check to see if already playing
		if ( this.doAnimation )
			yield break;
		
		foreach ( ChildRenderersAndColliders rcs in this.renderersAndColliders )
		{
			rcs.SetupForAnimation();
		}
		// Rewind restarts clip time so playback begins from the start of the clips.
		this.GetComponent<Animation>().Rewind();
		this.doAnimation = true;
        this.StartCoroutine(this.DoAnimations());
    }
    public void StopAnimations()
    {
		foreach ( ChildRenderersAndColliders rcs in this.renderersAndColliders )
		{
			rcs.SetupForDissction();
		}

        this.doAnimation = false;
        this.GetComponent<Animation>().Stop();
        
        foreach (CSModelAnimation animation in this.animations)
        {
            animation.isActive = false;
        }
    }
    
    public void PauseAnimation(bool pause)
    {
        if (pause == true)
        {
            // Clearing the flag ends the DoAnimations loop on its next frame.
            this.doAnimation = false;
            this.GetComponent<Animation>().Stop();
        }
        else
        {
            // Restarts the loop only if it is not running. DoAnimations resets passedTime, so the
            // current clip plays its full duration again.
            if (this.doAnimation == false)
            {
                this.doAnimation = true;
                this.StartCoroutine(this.DoAnimations());
            }
        }
    }
    
    public void RequestAnimation(CSModelAnimation requestedAnimation)
    {
        if ( ! this.doAnimation )
            return;

        // IndexOf returns -1 for a clip not in the list, and that request is ignored.
        int key = this.animations.IndexOf(requestedAnimation);
        if (key >= 0)
        {
           this.passedTime = 0f;
            // Clears the old clip's flag; DoAnimations sets the new one and crossfades to it on
            // the next frame.
            this.animations[this.currentState].isActive = false;
            this.currentState = key;
        }
    }
    
    
    private IEnumerator DoAnimations()
    {
        this.passedTime = 0f;
        
        while (this.doAnimation)
        {
            this.passedTime += Time.deltaTime;
            
            
            CSModelAnimation currAnimation = this.animations[this.currentState];
            if (this.passedTime > currAnimation.duration )
            {
                currAnimation.isActive = false;
               // With more than two clips, it keeps drawing until the random index differs from
               // the previous one, so the same clip never repeats back to back. With two or fewer
               // clips it steps in order; three clips would play 0, 1, 2, 0.
               if ( this.randomMovementWhenIdle && this.animations.Count > 2 )
               {
					int previousState = this.currentState;
					while ( previousState == this.currentState )
                   		this.currentState = Random.Range( 0, this.animations.Count );
               }
               else
               {
                   this.currentState++;
                   if (this.currentState == this.animations.Count)
                        this.currentState = 0;
               }
               
                currAnimation = this.animations[this.currentState];
                currAnimation.isActive = true;
                
                this.passedTime = 0f;
            }
            
            currAnimation.isActive = true;
            // CrossFade is called every frame with the current name; it blends toward that clip.
            this.GetComponent<Animation>().CrossFade(currAnimation.animationName);
            
            yield return null;
        }
    }

	private void Start()
	{
		this.gameObject.AddComponent<AnimationInterfaceState>();
	}
}
