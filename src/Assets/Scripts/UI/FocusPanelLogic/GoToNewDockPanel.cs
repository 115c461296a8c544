/*
 * A click opens goToPanel through the dock and moves the underline, even when the icon is already
 * the current one.
 */
using UnityEngine;

namespace FocusPanelLogic {
	public class GoToNewDockPanel : MonoBehaviour {
		
		public GameObject goToPanel;
		public int dockIconNumber = 1;
		
		private void OnClick() {
			DockManager.use.NewDockWindow(goToPanel, dockIconNumber);
			
			NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", dockIconNumber);
		}
	}
}
