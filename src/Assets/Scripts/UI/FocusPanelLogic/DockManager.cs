/*
 * Singleton that shows or hides a dock panel, which is instantiated once from a prefab picked by
 * the current product. It keeps the number of the active dock icon, so a newly opened dock window
 * slides in from the matching side. The dock is shown whenever the focus menu's new panel carries
 * a ShowDock component. Dock back-button notifications are passed on as focus panel hide requests.
 */
using UnityEngine;

namespace FocusPanelLogic {
	public class DockManager : MonoBehaviour {
		
		private static DockManager _use;
		
		public GameObject caDockPanel;
		public GameObject csDockPanel;
		
		public GameObject cmDockPanel;
		
		/// <summary>
		/// Static, so every instance shares the active icon number; it starts at icon 1.
		/// </summary>
		private static int currentDockWindowIconNumber = 1;
		
		private bool _showDock = false;
		/// <summary>
		/// Static, so once created the dock panel is reused by ShowDock rather than instantiated
		/// again.
		/// </summary>
		private static GameObject dockPanelInstance;
		
		public static DockManager use {
			get {
				// Logs, then returns null, when no DockManager has run Awake.
				if(_use == null) {
					Debug.Log ("No Dock");	
				}
				return _use;
			}
		}
		
		private void Awake() {
			_use = this;
			
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickDockBackButton");
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickDockBackButtonAndDestroy");
		}
		
		void Start() {
			FocusMenuManager.use.OnNewFocusMenu += HandleOnNewFocusMenu;
		}
		
		void HandleOnNewFocusMenu ()
		{
			GameObject panel = FocusMenuManager.use.currentPanel;
			ShowDock sd = panel.GetComponent<ShowDock>();
			showDock = sd == null ? false : true;
		}
		
		public bool showDock {
			get { return _showDock; }
			set {
				// Only a change shows or hides the dock.
				if( value != _showDock ) {
					_showDock = value;
					if( _showDock ) ShowDock();
					else HideDock();
				}
			}
		}
		
		public void ResetDockIconNumber() {
			currentDockWindowIconNumber = 1;
		}
		
		public void ManuallySetDockIconNumber(int num) {
			currentDockWindowIconNumber = num;
		}
		
		public void ShowDock() {
			// Two of the products share the same dock prefab.
			if(dockPanelInstance==null) {
				if(PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.QuareRa) {
					dockPanelInstance = NGUITools.AddChild(this.gameObject, csDockPanel);
				} else if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.ObvoRa) {
					dockPanelInstance = NGUITools.AddChild(this.gameObject, caDockPanel);
				} else if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.CyberMechanical) {
					dockPanelInstance = NGUITools.AddChild(this.gameObject, cmDockPanel);
				} else if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.CyberMilitaryEngineering) {
					dockPanelInstance = NGUITools.AddChild(this.gameObject, csDockPanel);	// using CS for now
				}
			}
			dockPanelInstance.SetActive(true);
			
		}
		
		public void HideDock() {
			if(dockPanelInstance == null) return;
			dockPanelInstance.SetActive(false);
		}
		
		public void NewDockWindow(GameObject prefab, int dockIconNumber) {
			FocusMenuTransition.FadeDirection dir;
			// Example: with icon 3 current, icon 1 fades right and icon 5 fades left, while
			// picking icon 3 again opens nothing and keeps the number.
			if(dockIconNumber<currentDockWindowIconNumber) {
				dir = FocusMenuTransition.FadeDirection.right;
			} else if (dockIconNumber>currentDockWindowIconNumber) {
				dir = FocusMenuTransition.FadeDirection.left;
			} else {
				return;
			}
			
			FocusMenuManager.use.NewFocusMenu(prefab, dir);
			currentDockWindowIconNumber = dockIconNumber;
		}
		
		private void ClickDockBackButton(Notification n) {
			NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
		}
		
		private void ClickDockBackButtonAndDestroy(Notification n) {
			NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanelAndDestroyWindow");
		}
	}
}
