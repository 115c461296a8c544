/*
 * Opens submenuRoot when the pointer enters this object. While the last hit is this object or a
 * direct child of submenuRoot, it keeps the submenu open and re-sends OnHover(true) every frame.
 */
using UnityEngine;
using System.Collections;

public class UI_ContextSubmenu : MonoBehaviour
{
	public GameObject submenuRoot;

	void OnHover( bool isOver )
	{
		if( isOver ){
			if( !submenuRoot.activeInHierarchy)
			{		
				submenuRoot.SetActive(true);
				StartCoroutine(MonitorPointerOnSubmenu());
			}
		}
	}
	
	IEnumerator MonitorPointerOnSubmenu()
	{
		while( IsOverSubmenu() )
		{
			SendMessage("OnHover",true);
			yield return null;
		}
		
		// The submenu closes only if the pointer has not come back to this object itself.
		if( UICamera.hoveredObject != gameObject )
		{	
			submenuRoot.SetActive(false);
			SendMessage("OnHover", false);
		}
	}
	
	bool IsOverSubmenu()
	{
		if( UICamera.lastHit.transform.parent == submenuRoot.transform )
		{
			return true;
		}
		else if( UICamera.lastHit.transform == gameObject.transform )
		{
			return true;
		}

		return false;
	}
}
