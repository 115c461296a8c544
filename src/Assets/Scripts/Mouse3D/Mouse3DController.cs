/*
 * Lazily attaches one controller to the VR controller's object and answers queries about a 3D
 * pointer prefab. Turning enable3DMouse on the first time loads the prefab and parents it here;
 * after that the flag shows or hides the prefab. Every query returns zero, a zero ray or null
 * until the prefab exists. Once the quit notification arrives, the accessor stops creating new
 * instances.
 */
using UnityEngine;
using StateMachineNamespace;

namespace PelteTo
{
public class Mouse3DController : MonoBehaviour {
	
	protected static bool ApplicationShuttingDown = false;
	private static Mouse3DController _use = null;
	public static Mouse3DController use {
		get {
			if (_use == null) 
			{
				// Set by the quit notification, so teardown code that touches the accessor gets
				// null instead of a new component.
				if (ApplicationShuttingDown) 
				{
					return null;
				}
				
				_use = VRController.use.gameObject.AddComponent<Mouse3DController>();
			}
			
			return _use;
		}
	}
	private bool _enable3DMouse;
	public bool enable3DMouse { get { return _enable3DMouse; } 
		set {
			// Assigning the current value returns early, so repeated assignments neither reload
			// nor toggle the pointer.
			if(value == _enable3DMouse) return;
			_enable3DMouse = value;
			
			if(_enable3DMouse && customInput == null)
				InstantiateMouse();
			
			customInput.gameObject.SetActive(_enable3DMouse);
		}
	}
	
	private void InstantiateMouse() {
		// Loads the Mouse3D prefab from Resources and parents it under this object, which
		// GetMouseDepth relies on.
		GameObject mouseGO = (GameObject)Instantiate(Resources.Load("Mouse3D", typeof(GameObject)));
		customInput = mouseGO.GetComponent<Mouse3D_CustomInput>();
		customInput.transform.parent = transform;
	}
	
	public Mouse3D_CustomInput customInput;
	
	void Start () {
		NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
	}
	
	void OnApplicationQuitNotification() {
		ApplicationShuttingDown = true;
	}
	
	public float GetMouseDepth() {
		if(customInput == null) return 0;
		
		// Depth is the pointer's local z plus its parent's local z, e.g. 0.3 plus 1.2 gives 1.5.
		return customInput.transform.localPosition.z + customInput.transform.parent.localPosition.z;
	}
	
	public float GetMouseWorldScale() {
		if(customInput == null) return 0;
		
		ConstantSize cSize = customInput.GetComponentInChildren<ConstantSize>();
		// Takes the local z scale of the first ConstantSize child times 0.01, so a z scale of 50
		// gives 0.5.
		return cSize.transform.localScale.z*0.01f;
	}
	
	public Vector3 GetMousePos() {
		if(customInput == null) return Vector3.zero;
		
		
		return customInput.lastHit.point;
	}
	
	public Ray GetLastRay() {
		if(customInput == null) return new Ray(Vector3.zero, Vector3.zero);
		
		return customInput.lastRay;
	}
	
	public GameObject GetLastHitGO() {
		if(customInput == null) return null;
		
		return customInput.lastHitGO;
	}
}
}
