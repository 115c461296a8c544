/*
 * Subscribes to the focus menu manager's fade updates on start and unsubscribes on destroy, so
 * subclasses can override the handler to react to each alpha value.
 */
using UnityEngine;
using FocusPanelLogic;

public class FocusMenuUpdate : MonoBehaviour {
	
	protected virtual void Start() {
		FocusMenuManager.use.OnFadeUpdate += HandleOnFadeUpdate;
	}
	
	protected virtual void OnDestroy() {
		// Skips unsubscribing when the manager is already gone.
		if (FocusMenuManager.use != null) {
			FocusMenuManager.use.OnFadeUpdate -= HandleOnFadeUpdate;
		}
	}
	
	/// <summary>
	/// Does nothing here; subclasses override it.
	/// </summary>
	protected virtual void HandleOnFadeUpdate(float alpha) {

	}
}
