/*
 * Base for components that react to the focus fade alpha; an override of Start must call
 * base.Start to subscribe.
 */
using UnityEngine;
using FocusPanelLogic;

public class FocusMenuUpdate : MonoBehaviour {
	
	protected virtual void Start() {
		FocusMenuManager.use.OnFadeUpdate += HandleOnFadeUpdate;
	}
	
	protected virtual void HandleOnFadeUpdate(float alpha) {

	}
}
