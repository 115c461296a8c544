/*
 * Enables the BoxCollider only while the focus overlay's alpha is above 0.
 */
using UnityEngine;

public class FocusMenuMask : FocusMenuUpdate {
	
	private BoxCollider myCollider;
	
	protected override void Start() {
		base.Start();
		
		myCollider = GetComponent<BoxCollider>();
	}
	
	protected override void HandleOnFadeUpdate(float alpha) {
		myCollider.enabled = alpha > 0 ? true : false;
	}
}
