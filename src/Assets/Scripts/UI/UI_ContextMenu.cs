/*
 * Shows and hides a popup menu whose buttons live under the first child, offsetRoot. Callers set
 * screenPosition, call ConstrainPositionToScreen to shift offsetRoot so the menu stays inside the
 * padded screen, and then call Show. Show fades and scales the menu in, and Hide snaps it back to
 * transparent at its starting scale. ContextIsShown fires with true before the menu shows and with
 * false after it hides.
 */
using UnityEngine;

public class UI_ContextMenu : MonoBehaviour
{
	
	public RectOffset screenPadding;
	
	public Vector3 menuSize;
		
	private Transform offsetRoot;
	
	private Vector3 popScale_initial;
		
	private Vector3 offsetPosition;
	
	private UIPanel myPanel;
	
	//events
	public event ContextMenuEventHandler ContextIsShown;
	public delegate void ContextMenuEventHandler( bool bVal );
	
	//properties
	public bool contextIsShown
	{
		get{ return offsetRoot.gameObject.activeInHierarchy; }
	}
	
	public Vector3 rootPosition
	{
		get; set;
	}
	
	public Vector3 screenPosition
	{
		get{ return transform.localPosition; }
		set{
			// The setter truncates each axis toward zero, so (10.7, -3.6, 0) becomes (10, -3, 0).
			Vector3 newPos = value;
			for(int i=0;i<3;i++)
			{
				newPos[i] = (int)newPos[i];
			}
			transform.localPosition = newPos;
		}
	}

	// Use this for initialization
	void Awake()
	{
		myPanel = GetComponent<UIPanel>();
		// The first child must exist, because it holds the buttons and is the part that gets
		// offset and toggled.
		offsetRoot = transform.GetChild(0);
		popScale_initial = transform.localScale;
	}
	
	
	
	public void SetContextButtonEnabled( string buttonName, bool isEnabled )
	{
		foreach(Transform child in offsetRoot)
		{
			if( child.name == buttonName){
				BoxCollider col = child.GetComponent<BoxCollider>();	
				col.enabled = isEnabled;
				// Deactivating and then reactivating the child reruns its OnEnable, which lets a
				// UI_ContextSubButton repaint itself for the new collider state.
				child.gameObject.SetActive(false);
				child.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Treats screenPosition as pixels from the bottom-left, with the menu hanging down and to the
	/// right of it. Each axis is corrected on at most one side, and an axis that needs no
	/// correction keeps an offset of 1.
	/// </summary>
	public void ConstrainPositionToScreen()
	{
		//Cache the rect test
		Vector3 testRect = Vector3.one;
		
		//check height
		if( Screen.height - screenPosition.y < screenPadding.top )
		{
			testRect.y = Screen.height - screenPosition.y - screenPadding.top;
		}
		else if( screenPosition.y - menuSize.y < screenPadding.bottom )
		{
			// With y at 50, menuSize.y at 100 and bottom padding 10, the offset is 100 + 10 - 50 =
			// 60, which lifts the menu's bottom edge to 10.
			testRect.y = menuSize.y + screenPadding.bottom - screenPosition.y;
		}
		
		if( screenPosition.x < screenPadding.left ) 
		{
			testRect.x = screenPadding.left - screenPosition.x;
		}
		else if( screenPosition.x + menuSize.x > Screen.width - screenPadding.right )
		{
			testRect.x = Screen.width - screenPadding.right - menuSize.x - screenPosition.x;
		}
		
		offsetRoot.localPosition = testRect;
	}
	
	public void Show( bool immediate )
	{
		if( ContextIsShown != null )
		{
			ContextIsShown(true);	
		}
		
		offsetRoot.gameObject.SetActive(true);
		TweenAlpha ta = TweenAlpha.Begin( gameObject, 0.1f, 1.0f );
		TweenScale ts = TweenScale.Begin( gameObject, 0.1f, Vector3.one );
	
		// An immediate show skips the 0.1 s tweens by writing their end values and disabling them.
		if( immediate ){
			ta.alpha = 1.0f;
			ta.enabled = false;;
			ts.scale = Vector3.one;
			ts.enabled = false;
		}
	}
	
	public void Hide()
	{
		offsetRoot.gameObject.SetActive(false);
		// Resetting alpha and scale gives the next Show its starting point to tween from.
		myPanel.alpha = 0.0f;
		transform.localScale = popScale_initial;
		
		if( ContextIsShown != null )
		{
			ContextIsShown( false );
		}
	}
}
