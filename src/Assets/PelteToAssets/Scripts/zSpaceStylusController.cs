/*
 * Manages the zSpace stylus through a singleton added to the VRController's GameObject. Enabling
 * the stylus instantiates the zSpaceStylus prefab once and then shows or hides its
 * StylusCustomInput object. On each focus-menu state change, and right after creation, the stylus
 * takes over input if it is enabled on zSpace hardware and the menu is hidden. When it is enabled
 * in any other case, mouse emulation, the system cursor and NGUI mouse input are restored. A
 * separate notification toggles the zSpaceStylus object itself.
 */
using UnityEngine;

public class zSpaceStylusController : MonoBehaviour 
{
	private bool _enableStylus;
	public StylusCustomInput customInput;
	public GameObject stylusGO;
	
	private static zSpaceStylusController _use = null;
	public static zSpaceStylusController use
	{
		get 
		{
			if (_use == null)
			{
				// After the quit notification this returns null rather than attaching a new
				// component during teardown.
				if (ApplicationShuttingDown)
				{
					return null;			
				}			
				GameObject go = PelteTo.VRController.use.gameObject;
				_use = go.AddComponent<zSpaceStylusController>();			
			}
			return _use;
		}
	}
	
	public bool enableStylus
	{
		get {return _enableStylus;}
		set
		{
			// An unchanged value returns early. The prefab is created only on the first enable,
			// and a later disable just deactivates it.
			if (value == _enableStylus)
			{
				return;
			}
			
			_enableStylus = value;
			
			if (_enableStylus && customInput == null)
			{
				InstantiateStylus();	
			}
			
			customInput.gameObject.SetActive(_enableStylus);
		}
	}
	
	public void RequestBuzz()
	{
		// Vibrates ZCore's primary target, but only while the stylus is enabled.
		if (_enableStylus)
		{
			PelteTo.VRController.use.zCore.StartTargetVibration(zSpace.Core.ZCore.TargetType.Primary, 0.1f, 0.0f, 1, 0.5f);
		}
	}
	
	void Awake()
	{
		// Subscribing in Awake puts the handler in place before any enableStylus call can create
		// the stylus.
		FocusPanelLogic.FocusMenuManager.use.OnFocusMenuStateChange += HandleOnFocusMenuStateChange;
	}
	
	void HandleOnFocusMenuStateChange ()
	{
		// With the stylus disabled, input settings are left as they are.
		if (!enableStylus)
		{
			return;
		}
		
		if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
		{

			if (FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.hidden)
			{
				customInput.enabled = true;
				Cursor.visible = false;
				PelteTo.VRController.use.zCore.EnableMouseEmulation = false;
				foreach (UICamera uiCam in UICamera.list)
				{
					uiCam.useMouse = false;
				}
			}
			else
			{
				PelteTo.VRController.use.zCore.EnableMouseEmulation = true;
				customInput.enabled = false;
				Cursor.visible = true;
				foreach (UICamera uiCam in UICamera.list)
				{
					uiCam.useMouse = true;
				}
			}
		}
		else
		{
			PelteTo.VRController.use.zCore.EnableMouseEmulation = true;
			customInput.enabled = false;
			Cursor.visible = true;
			foreach (UICamera uiCam in UICamera.list)
			{
				uiCam.useMouse = true;
			}
		}
	}
	
	/// <summary>
	/// _enableStylus is already true when this runs, so the direct handler call at the end applies
	/// the matching input mode immediately.
	/// </summary>
	void InstantiateStylus()
	{
		GameObject stylusPrefab = Instantiate(Resources.Load("zSpaceStylus", typeof(GameObject))) as GameObject;
		customInput = stylusPrefab.GetComponent<StylusCustomInput>();
		customInput.transform.parent = this.transform;
		
		// match the UI expectation for mouse
		HandleOnFocusMenuStateChange();
	}
	
	void Start () 
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "OnApplicationQuitNotification");
		NotificationCenter.DefaultCenter().AddObserver(this, "zSpaceStylusToggle");
	
	}
	protected static bool ApplicationShuttingDown = false;
	void OnApplicationQuitNotification()
	{
		ApplicationShuttingDown = true;
	}
	
	private zSpaceStylus stylus;
	void zSpaceStylusToggle(Notification n)
	{
		// The zSpaceStylus object is found once and then cached in stylusGO.
		if (stylusGO == null)
		{
			
			stylus = FindObjectOfType(typeof(zSpaceStylus)) as zSpaceStylus;
			stylusGO = stylus.gameObject;
		}
		
		// The unboxing requires n.data to be a boxed bool.
		bool tog = (bool)n.data;
		
		stylusGO.SetActive(tog);
	}
}
