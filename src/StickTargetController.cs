/*
 * Shows a hidden ghost of each peeled object at its home pose and sticks the peeled objects if the
 * peel is released over a ghost. OnPeelStart builds the ghosts, leaving out assembly objects.
 * OnPeel ray-tests the pointer against the ghosts to reveal them and to highlight their shared
 * material. OnPeelEnd sticks the objects on a hit, raises one of the two release events and
 * destroys the ghosts.
 */
using UnityEngine;
using System.Collections.Generic;

public class StickTargetController : MonoBehaviour {
	public static StickTargetController use;
	public Material ghostMaterial;
	public Color highlightColor;
	public Color normalColor;

	public event System.Action ReleaseOnStickTarget;
	public event System.Action ReleaseOffStickTarget;

	private bool waitToShow;
	private bool ghostsShown;
	private List<GameObject> ghostObjects = new List<GameObject>();
	private List<MeshCollider> colliders = new List<MeshCollider>();
	private List<MeshRenderer> renderers = new List<MeshRenderer>();
	private bool showGhost = true;
	
	private List<GameObject> peeledObjects = new List<GameObject>();
	
	void Awake(){
		use = this;
	}
	
	void Start () {
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeelStart");        
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeel");        
		NotificationCenter.DefaultCenter ().AddObserver (this, "OnPeelEnd");        
	}
	
	void OnDestroy() {
		peeledObjects.Clear();
		NotificationCenter.DefaultCenter ().RemoveObserver (this, "OnPeelStart");        
		NotificationCenter.DefaultCenter ().RemoveObserver (this, "OnPeel");        
		NotificationCenter.DefaultCenter ().RemoveObserver (this, "OnPeelEnd");        
	}
	
	void OnPeelStart (Notification notification)
	{
		peeledObjects.Clear();
		List<GameObject> pObjects = (List<GameObject>)notification.data;
		foreach( GameObject go in pObjects ){
			List<GameObject> assemblyObjects = AssemblyModeController.use.GetAssemblyObjects();
			if( !assemblyObjects.Contains(go)){
				peeledObjects.Add( go );
			}
		}
		
		// The touch ID chooses whether Raycast uses the mouse position or the stylus ray; any
		// other ID keeps the type from the previous peel, which starts out as mouse.
		if( UICamera.currentTouchID == -1 ){
			raycastType = RaycastType.mouse;
		} else if( UICamera.currentTouchID == 10 ){
			raycastType = RaycastType.stylus;
		}
		
		foreach(GameObject go in peeledObjects){
			GameObject ghost = MakeGhostObject(go);
			if( ghost != null ){
				ghostObjects.Add( ghost );
			}
		}
		ghostMaterial.color = normalColor;
		ghostsShown = false;
		
		// Ghost colliders are created disabled and are enabled here so the first Raycast can test
		// them while the ghosts are still invisible.
		foreach(MeshCollider col in colliders){
			col.enabled = true;
		}
		
		// If the pointer starts over a ghost, showing waits until the pointer has moved off it, so
		// releasing without leaving does not stick.
		if( Raycast() ){
			waitToShow = true;
		} else {
			waitToShow = false;
		}
	}
	
	void OnPeel(Notification notification){
		// While waiting, the only change is clearing the wait once the ray misses; after that,
		// each call sets the shared material to the highlight or normal color depending on the
		// hit.
		if( waitToShow ){
			if( !Raycast() ){
				waitToShow = false;
			}
		} else {
			if( Raycast() ){
				ghostMaterial.color = highlightColor;
			} else {
				ghostMaterial.color= normalColor;
			}
		}
		
		// Renderers are enabled once per peel, on the first call after the wait ends; ghostsShown
		// stops this from repeating.
		if( !waitToShow && !ghostsShown){
			if( showGhost ){
				foreach(MeshRenderer rend in renderers){
					rend.enabled = true;
				}
				foreach(MeshCollider col in colliders){
					col.enabled=true;
				}
			}
			ghostsShown = true;
		}
	}
	
	void OnPeelEnd (Notification notification){

		foreach(MeshCollider col in colliders){
			col.enabled = true;
		}
		
		// Sticking needs both a hit at release and that the pointer has left the ghosts since the
		// peel began.
		if( Raycast () && !waitToShow ){
			foreach(GameObject go in peeledObjects){
				GameObject assemblyGo = new GameObject("StickFollowTransform");
				FollowTransform_Stick follow = assemblyGo.AddComponent<FollowTransform_Stick>();
				follow.InitializeAt(go.transform.position, go.transform.rotation);
				follow.Stick(go);
			}
			
			if( ReleaseOnStickTarget != null ){
				ReleaseOnStickTarget();
			}
			
			
		} else {
			if( ReleaseOffStickTarget != null ){
				ReleaseOffStickTarget();
			}
			
		}
		
		// The lists are emptied and the ghosts destroyed here, so the next OnPeelStart starts with
		// no ghosts; peeledObjects is kept until that next start.
		colliders.Clear();
		renderers.Clear();
		
		while( ghostObjects.Count > 0 ){
			GameObject ghost = ghostObjects[0];
			ghostObjects.Remove(ghost);
			Destroy( ghost );
		}


	}
	
	GameObject MakeGhostObject(GameObject go){
		PelteTo.PositionAndOrientation peeledPAO = go.GetComponent<PelteTo.PositionAndOrientation>();
		MeshFilter peeledMesh = go.GetComponent<MeshFilter>();
		if( peeledPAO == null || peeledMesh == null ){
			return null;
		}
		GameObject child = new GameObject();
		MeshFilter mf = child.AddComponent<MeshFilter>();
		mf.sharedMesh = peeledMesh.sharedMesh;
			
		MeshRenderer mr = child.AddComponent<MeshRenderer>();
		mr.material = ghostMaterial;
		mr.enabled = false;
		renderers.Add( mr );
			
		MeshCollider collider = child.AddComponent<MeshCollider>();
		colliders.Add( collider );
		collider.enabled = false;
		
		child.transform.parent = go.transform.parent;
		child.transform.localScale = go.transform.localScale;
		// The ghost takes the peeled object's parent, scale and layer, so homePosition and
		// homeRotation are read as local values in that same parent.
		child.transform.localPosition = peeledPAO.homePosition;
		child.transform.localRotation = peeledPAO.homeRotation;
		child.name = go.name + "[GHOST]";
		
		child.layer = go.layer;
		
		return child;

	}

	enum RaycastType { mouse, stylus };
	RaycastType raycastType;
	/// <summary>
	/// Returns true when the ray hits any ghost collider within 100 units; with no ghosts it always
	/// returns false.
	/// </summary>
	bool Raycast( ){
		if( raycastType == RaycastType.mouse ){
			Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
			RaycastHit hit;
			foreach( MeshCollider collider in colliders){
				if( collider.Raycast(ray, out hit, 100f)){
					return true;
				}
			}
			return false;
		} else if( raycastType == RaycastType.stylus ){
			Ray ray = zSpaceStylus.use.stylusRay;
			RaycastHit hit;
			foreach( MeshCollider collider in colliders){
				if( collider.Raycast(ray, out hit, 100f)){
					return true;
				}
			}
			return false;
		}
		return false;
	}
	
}
