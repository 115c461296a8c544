/*
 * Singleton focus overlay that fades its UIPanel's alpha in and out in a coroutine, driven by
 * show, hide and toggle notifications, and spawns menu prefabs as children with a transition
 * direction. Init must run before any fade, because it caches the panel and registers the
 * observers. Each frame's alpha goes to OnFadeUpdate listeners and state changes go to
 * OnFocusMenuStateChange. Fading also docks or undocks the focused menu and shows or hides the
 * dock, but the save-as panel takes its own path that bypasses this.
 */
using UnityEngine;
using System.Collections;
using System;

namespace FocusPanelLogic {

	public class FocusMenuManager : MonoBehaviour {
		
		public enum State {
			shown,
			hidden,
			fadingToShown,
			fadingToHidden
		};
		
		private static FocusMenuManager _use;
		
		public GameObject loginPanel;
		public GameObject registerPanel;
		public GameObject homePanel;
		public GameObject currentPanel;
		
		public GameObject saveAsPanel;
		
		UIPanel myPanel;
		
		private State _state;
		
		bool showSaveAsPanel = false;
		GameObject saveAsPanelInstnatiated;
		
		public bool hideOnStart;
		
		UICamera focusMenuInput;
		
		private float fadeTime = 0.5f;
		
		public event Action<float> OnFadeUpdate;
		
		public event Action OnNewFocusMenu;
		
		public static FocusMenuManager use {
			get { return _use; }
		}
		
		public State state {
			get { return _state; }
			set {
				// Only real changes raise OnFocusMenuStateChange; BroadcastChange raises it again
				// on demand.
				if(value == _state) return;
				_state = value;
				if(OnFocusMenuStateChange!=null) OnFocusMenuStateChange();
			}
		}
		
		public event Action OnFocusMenuStateChange;
		
		public void NewFocusMenu(GameObject prefab) {
			NewFocusMenu(prefab, FocusMenuTransition.FadeDirection.left);
		}
		public void NewFocusMenu(GameObject prefab, FocusMenuTransition.FadeDirection direction) {
			// The previous panel is not removed here; callers such as ShowSaveAs destroy it first.
			FocusMenuTransition.direction = direction;
			currentPanel = NGUITools.AddChild(this.gameObject, prefab);
			if(OnNewFocusMenu!=null) OnNewFocusMenu();
		}
		
		void Awake() {
			_use = this;
		}
		
		void Start() {
			if(hideOnStart) Invoke("HideFocusPanel", 0.5f);
		}
		
		public void BroadcastChange() {
			if(OnFocusMenuStateChange != null) OnFocusMenuStateChange();
		}
		
		void Update() {
		}
		
		public void Init(bool silent) {
			myPanel = GetComponent<UIPanel>();
			
			// Any alpha below 1 counts as hidden.
			state = myPanel.alpha < 1f ? State.hidden : State.shown;
			
			NotificationCenter.DefaultCenter().AddObserver(this, "ShowFocusPanel");
			NotificationCenter.DefaultCenter().AddObserver(this, "HideFocusPanel");
			NotificationCenter.DefaultCenter().AddObserver(this, "HideFocusPanelAndDestroyWindow");
			NotificationCenter.DefaultCenter().AddObserver(this, "ToggleFocusPanel");
			
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickLogout");
			if(!silent) NewFocusMenu(loginPanel);
		}
		
		public void ShowSaveAs() {
			// A second request while the save-as panel exists is ignored. When the overlay is
			// shown, the current panel is swapped out at once; otherwise the save-as panel is
			// added and faded in, and showSaveAsPanel tells Fade to skip home and dock handling.
			if(saveAsPanelInstnatiated!=null) return;
			
			showSaveAsPanel = true;
			if(state == State.shown) {
				if(currentPanel!=null) Destroy(currentPanel);
				NewFocusMenu(saveAsPanel, FocusMenuTransition.FadeDirection.up);
				saveAsPanelInstnatiated = currentPanel;
			} else {
				saveAsPanelInstnatiated = NGUITools.AddChild(this.gameObject, saveAsPanel);
				StartCoroutine(Fade(State.shown));
			}
		}
		
		public void ShowFocusPanel() {
			// Calls made while the overlay is already at, or heading to, the target state are
			// ignored.
			if(state == State.shown || state==State.fadingToShown) return;
			StartCoroutine(Fade(State.shown));
		}
		
		public void HideFocusPanel() {
			if(state == State.hidden || state==State.fadingToHidden) return;
			StartCoroutine(Fade(State.hidden));
		}
		
		public void HideFocusPanelAndDestroyWindow() {
			StartCoroutine(DoHideFocusPanelAndDestroyWindow());
		}
		
		IEnumerator DoHideFocusPanelAndDestroyWindow() {
			// The 0.5 s wait matches fadeTime, so the panel is destroyed once the fade would have
			// finished.
			if(state == State.hidden || state==State.fadingToHidden) {}
			else StartCoroutine(Fade(State.hidden));
			
			yield return new WaitForSeconds(0.5f);
			Destroy(currentPanel);
		}
		
		void ToggleFocusPanel() {
			if(state == State.hidden || state == State.fadingToHidden) {
				ShowFocusPanel();
			} else {
				HideFocusPanel();
			}
		}
		
		void ClickLogout() {
			NewFocusMenu(loginPanel);
		}
		
		IEnumerator Fade(State finalState) {
			float timer = 0;
			
			// Writing the fading state is what cancels an older Fade: its loop sees that state
			// differs from its loopState and stops.
			state = finalState == State.hidden ? 
				State.fadingToHidden :
				State.fadingToShown;
			State loopState = state;
			
			// Starting from the current alpha lets an interrupted fade carry on smoothly: a hide
			// cut off at 0.2 s has alpha 0.6, and the new show fades from 0.6 to 1 over a full 0.5
			// s.
			float startAlpha = myPanel.alpha;
			float finalAlpha = finalState == State.hidden ?
				0 : 
				1;
			
			if(finalState == State.hidden) {
				// Hiding the save-as panel destroys it and clears the flag instead of docking the
				// focused menu.
				if(showSaveAsPanel) {
						Destroy(saveAsPanelInstnatiated);
						showSaveAsPanel = false;
				} else {
					if(FocusMenuTransition.focusedMenu != null) {
						FocusMenuTransition.focusedMenu.Dock();
					}
					DockManager.use.showDock = false;
				}
			} else {
				// we're fading in
				if(!showSaveAsPanel) {
					// wait a frame since FocusMenuTransition may not have been set to its prefab yet
					yield return null;
		
					// With no focused menu, the home panel opens and the dock underline and icon
					// number reset to icon 1.
					if(FocusMenuTransition.focusedMenu == null) {
						NewFocusMenu(homePanel, FocusMenuTransition.FadeDirection.up);
						NotificationCenter.DefaultCenter().PostNotification(this, "MoveDockUnderline", 1);
						DockManager.use.ResetDockIconNumber();
					} else {
						FocusMenuTransition.focusedMenu.UnDock();
					}
					ShowDock sd = currentPanel.GetComponent<ShowDock>();
					DockManager.use.showDock = sd == null ? false : true;
				}
			}
			
			while(timer < fadeTime) {
				if(state!=loopState) yield break;
				
				// The first frame uses percent 0, because the timer grows only after each yield;
				// NGUI's RealTime does not depend on Time.timeScale.
				float percent = timer/fadeTime;
				percent = Mathf.Clamp(percent, 0f, 1f);
				float alpha = Mathf.Lerp(startAlpha, finalAlpha, percent);
				
				myPanel.alpha = alpha;
				
				if(OnFadeUpdate!=null) OnFadeUpdate(alpha);
				
				yield return null;
				timer+=RealTime.deltaTime;
			}
			// Listeners get the exact final alpha even if the last frame stopped short of it.
			myPanel.alpha = finalAlpha;
			
			state = finalState;
			
			if(OnFadeUpdate!=null) OnFadeUpdate(finalAlpha);
		}
	}
}
