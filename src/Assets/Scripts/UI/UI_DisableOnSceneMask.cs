/*
 * Blocks and restores a UICamera's event input when the MaskScene and UnmaskScene notifications
 * arrive.
 */
using UnityEngine;

public class UI_DisableOnSceneMask : MonoBehaviour 
{
	private LayerMask origEventMask;
	private UICamera myUICam;
	private bool init = false;

	void Start () 
	{
		NotificationCenter.DefaultCenter().AddObserver( this, "MaskScene" );
		NotificationCenter.DefaultCenter().AddObserver( this, "UnmaskScene" );
	}

	private bool Init()
	{
		myUICam = GetComponent<UICamera>();
		if( myUICam == null ){ return false; }
		
		// The original mask is captured once, on the first MaskScene, so a repeated mask never
		// overwrites it with the empty mask.
		origEventMask = myUICam.eventReceiverMask;
		
		init = true;
		return true;
	}

	void MaskScene( Notification n )
	{
		if( !init ) {
			if( !Init() ){ return; }
		}

		// An empty LayerMask stops the camera from delivering events on every layer.
		myUICam.eventReceiverMask = new LayerMask();
	}

	void UnmaskScene( Notification n )
	{
		if (!init) {
			return;
		}
		
		myUICam.eventReceiverMask = origEventMask;
	}
}
