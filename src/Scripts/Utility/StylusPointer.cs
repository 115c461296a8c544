/*
 * Draws a laser pointer for a zSpace stylus. On each stylus update it checks the layer of the last
 * ray hit (background, GUI or other), places the pointer and beam, and sets a State whose setter
 * refreshes the visuals only on change. The focus menu's state turns the pointer on, when the menu
 * is hidden on zSpace hardware, or off, when it is shown. Enabling subscribes to the stylus
 * updates and to the show and lock notifications. Locking pins the pointer at a fixed offset from
 * the stylus.
 */
using UnityEngine;
using PelteTo;

public class StylusPointer : MonoBehaviour
{
	public enum State
	{
		overBackground,
		overGUI,
		overOther,
		locked,
		hidden,
		disabled,
		unknown,
	}
	
	public static StylusPointer use;
	
	public GameObject laserbeam;
	public GameObject tip;
	public UISprite screenRing;
	public UILabel tooltip;
	public Transform tooltipRoot;
	public Color backgroundColor;
	public Color defaultColor;
	public string onLayer;
	public float scaleMultiplier = 1;
	
	/// <summary>
	/// Starts disabled so the first SetStylusEnabled(true) passes its guard.
	/// </summary>
	private State _state = State.disabled;
	
	public Material laserMaterial { get; set; }
	private Transform displayRoot;
	
	private int bgLayer = -1;
	private int guiLayer = -1;
	
	private bool isLocked = false;
	private bool canBeShown = true;
	private bool isVisible = false;
	private bool _isEnabled = false;
	private bool lockedVisibleState = false;
	
	private Vector3 lockedOffest_position = Vector3.zero;
	private Quaternion lockedOffest_rotation = Quaternion.identity;

	/// <summary>
	/// Equal assignments are ignored, so UpdatePointerState runs only on real transitions.
	/// </summary>
	public State state
	{
		get
		{
			return _state;
		}
		set
		{
			if (value == _state)
			{
				return;
			}
			_state = value;
			UpdatePointerState();
		}
	}

	void Awake ()
	{
		use = this;
	}
	
	/// <summary>
	/// Layers are resolved by name. The delayed Invoke checks the focus menu state once more after
	/// ten seconds.
	/// </summary>
	void Start ()
	{
		bgLayer = LayerMask.NameToLayer("Background");
		guiLayer = LayerMask.NameToLayer("GUI");
		
		displayRoot = CADisplayPlane.use.transform;
		
		laserMaterial = laserbeam.GetComponent<Renderer>().material;
		
		FocusPanelLogic.FocusMenuManager.use.OnFocusMenuStateChange += HandleOnFocusMenuStateChange;
		
		Invoke("HandleOnFocusMenuStateChange", 10.0f);
	}
	
	/// <summary>
	/// Shown or fading-to-shown disables the pointer on every platform. Hidden or fading-to-hidden
	/// enables it only on zSpace; other states leave it unchanged.
	/// </summary>
	private void HandleOnFocusMenuStateChange()
	{
		if (FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.fadingToShown ||
			FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.shown)
		{
			SetStylusEnabled(false);
		}
		else if (FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.fadingToHidden &&
				 PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
		{
			
			SetStylusEnabled(true);
		}
		else if (FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.hidden	&&
				 PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
		{
			
			SetStylusEnabled(true);
		}
	}
	
	/// <summary>
	/// Enabling acts only from disabled and disabling only from any other state, so subscriptions
	/// are never added twice. The state is set to unknown before the first update so that update is
	/// not skipped and its classification changes the state, which refreshes the visuals.
	/// </summary>
	public void SetStylusEnabled(bool isEnabled)
	{
		Debug.Log ("stylus: " + isEnabled);
		
		if (isEnabled && state == State.disabled)
		{
			NotificationCenter.DefaultCenter().AddObserver(this, "SetShowStylus");
			NotificationCenter.DefaultCenter().AddObserver(this, "SetLockStylus");
			zSpaceStylus.use.OnStylusUpdate += OnStylusUpdate;
			
			state = State.unknown;
			
			OnStylusUpdate();
		}
		else if (!isEnabled && state != State.disabled)
		{
			NotificationCenter.DefaultCenter().RemoveObserver(this, "SetShowStylus");
			NotificationCenter.DefaultCenter().RemoveObserver(this, "SetLockStylus");
			zSpaceStylus.use.OnStylusUpdate -= OnStylusUpdate;
			
			state = State.disabled;
		}
	}

	/// <summary>
	/// Requests that match the current lock state are ignored. Locking stores the pointer's pose in
	/// stylus-local space; unlocking returns to unknown so the next update classifies the hit
	/// again.
	/// </summary>
	private void SetLockStylus(Notification n)
	{
		bool lockStylus = (bool)n.data;
		
		if (lockStylus && state == State.locked)
		{
			return;
		}
		if (!lockStylus && state != State.locked)
		{
			return;
		}
		
		if (lockStylus)
		{
			lockedOffest_position = zSpaceStylus.use.transform.InverseTransformPoint(transform.position);
			lockedOffest_rotation = (Quaternion.Inverse(zSpaceStylus.use.transform.rotation) * transform.rotation);
			
			lockedVisibleState = isVisible;
			
			state = State.locked;
		}
		else
		{
			state = State.unknown;
		}
		
		OnStylusUpdate();
	}
	
	/// <summary>
	/// Disabled and hidden skip all work, and a locked pointer only follows the stylus through the
	/// stored offsets. When nothing was hit, the ray counts as pointing at the background.
	/// </summary>
	private void OnStylusUpdate()
	{
		if (state == State.disabled || state == State.hidden)
		{
			return;
		}
		
		if (state == State.locked)
		{
			transform.rotation = (zSpaceStylus.use.transform.rotation * lockedOffest_rotation);
			transform.position = zSpaceStylus.use.transform.TransformPoint(lockedOffest_position);
			
			return;
		}
		
		int objLayer = bgLayer;
		
		if (zSpaceStylus.use.lastHit.transform != null)
		{
			objLayer = zSpaceStylus.use.lastHit.transform.gameObject.layer;
		}
		
		onLayer = LayerMask.LayerToName(objLayer);
		
		if (objLayer == bgLayer)
		{
			PointerOnBackground();
		}
		else if (objLayer == guiLayer)
		{
			PointerOnGUI();
		}
		else
		{
			PointerOnOther();
		}
		
	} 
	
	/// <summary>
	/// The far point sits 0.4 units ahead along the stylus's local z axis, while the ring sits
	/// where the ray meets the screen plane, turned to match the display.
	/// </summary>
	private void PointerOnBackground()
	{
		Vector3 startPos = zSpaceStylus.use.transform.TransformPoint(new Vector3(0.0f,0.0f,0.4f));
		
		SetPointerPosition(startPos);
		
		screenRing.transform.position = zSpaceStylus.use.stylusRay.GetPoint(zSpaceStylus.use.distanceToScreenPlane);
		screenRing.transform.rotation = displayRoot.rotation;
		
		state = State.overBackground;
	}
	
	private void PointerOnGUI()
	{
		SetPointerPosition(zSpaceStylus.use.stylusRay.GetPoint(zSpaceStylus.use.distanceToScreenPlane));
		
		screenRing.transform.localPosition = Vector3.zero;
		
		state = State.overGUI;
	}
	
	private void PointerOnOther()
	{
		SetPointerPosition(zSpaceStylus.use.lastHit.point);
		
		HandleTooltip();

		state = State.overOther;
	}
	
	/// <summary>
	/// The tooltip goes 90% of the way toward the pointer but never past the screen plane. With the
	/// pointer 0.5 away and the screen at 0.3, it sits at min(0.45, 0.3) = 0.3. A Label wins over a
	/// Landmark, and nothing shows while labels are disallowed.
	/// </summary>
	private void HandleTooltip()
	{
		float distance = Vector3.Distance(zSpaceStylus.use.transform.position, transform.position) * 0.9f;
		
		float distanceForTooltips = Mathf.Min(distance, zSpaceStylus.use.distanceToScreenPlane);
		
		tooltipRoot.position = zSpaceStylus.use.stylusRay.GetPoint(distanceForTooltips);
		tooltipRoot.rotation = displayRoot.rotation;
		
		string tooltipText = string.Empty;
		
		PelteTo.Label label = zSpaceStylus.use.lastHit.transform.gameObject.GetComponent<PelteTo.Label>();
		Landmark landmark = zSpaceStylus.use.lastHit.transform.gameObject.GetComponent<Landmark>();
		
		if ( PelteTo.LabelController.Instance.allowLabels == true) {
			if (label != null)
			{
				tooltipText = label.label;
			}
			else if (landmark != null)
			{
				tooltipText = landmark.label;
			}
		}
		if (tooltipText == string.Empty)
		{
			tooltipRoot.gameObject.SetActive(false);
		}
		else
		{
			tooltip.text = tooltipText;
			tooltipRoot.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Puts the pointer at the far point facing the stylus, then stretches the beam between them.
	/// For a stylus 0.4 local units away, the beam's y scale becomes 0.2 and its centre sits at
	/// local z 0.2, halfway along.
	/// </summary>
	private void SetPointerPosition (Vector3 laserFarPoint)
	{
		
		if (zSpaceStylus.use == null)
		{
			return;
		}
		
		Vector3 laserNearPos = zSpaceStylus.use.transform.position;
		
		transform.position = laserFarPoint;
		
		transform.LookAt(zSpaceStylus.use.transform.position);
		Vector3 laserNearLocal = transform.InverseTransformPoint(laserNearPos);
		
		Vector3 beamScale = laserbeam.transform.localScale;

		float scale = 0.5f * laserNearLocal.magnitude;
		
		beamScale.y = scale;
		
		
		laserbeam.transform.localScale = beamScale;
		laserbeam.transform.localPosition = new Vector3(0.0f,0.0f,scale);
	}
	
	/// <summary>
	/// overOther leaves the tip and tooltip to HandleTooltip, while locked and unknown change
	/// nothing, so they keep the previous look.
	/// </summary>
	private void UpdatePointerState ()
	{
		if (state == State.overBackground)
		{
			tip.SetActive(false);
			laserMaterial.color = backgroundColor;
			laserbeam.SetActive(true);
			screenRing.spriteName = "checkmark_unchecked";
			screenRing.color = new Color(1.0f,1.0f,1.0f,0.75f);
			screenRing.gameObject.SetActive(true);
			tooltipRoot.gameObject.SetActive(false);
		}
		else if (state == State.overGUI)
		{
			tip.SetActive(false);
			laserbeam.SetActive(false);
			screenRing.spriteName = "Target";
			screenRing.color = Color.green;
			screenRing.gameObject.SetActive(true);
			tooltipRoot.gameObject.SetActive(false);
		}
		else if (state == State.overOther)
		{
			laserMaterial.color = defaultColor;
			laserbeam.SetActive(true);
			screenRing.gameObject.SetActive(false);
		}
		else if (state == State.disabled || state == State.hidden)
		{
			tip.SetActive(false);
			laserbeam.SetActive(false);
			screenRing.gameObject.SetActive(false);
			tooltipRoot.gameObject.SetActive(false);
		}
	}
}
