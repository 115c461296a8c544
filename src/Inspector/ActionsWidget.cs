/*
 * Builds a horizontal row of action buttons from a prefab, keeps them addressable by name, and
 * reports clicks as the clicked button's name. AddButton places each new button to the right of
 * the last, registers it in a name lookup and resizes the widget. The Set methods find buttons
 * through that lookup and do nothing for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelteTo;

namespace BrideDor {
	public class ActionsWidget : InspectorWidget {
		
		public GameObject actionButtonPrefab;
		
		public event System.Action<string> OnButtonClick;
		
		[HideInInspector]
		public List<GameObject> buttons = new List<GameObject> ();

		private int minSize = 40;
		private Dictionary<string, ActionButton> btnLookup = new Dictionary<string, ActionButton> ();


		public void AddButton (string btnName, string icon, string tooltip)
		{
			//find position
			int count = buttons.Count;

			// Buttons sit 48 units apart, so the third button (count 2) goes to x = 96, y = 32.
			Vector3 newBtnPos = new Vector3 (count * 48, 32, 0);
			//instantiate
			GameObject btn = NGUITools.AddChild (gameObject, actionButtonPrefab);
			btn.transform.localPosition = newBtnPos;

			//store inspector-side ref
			buttons.Add (btn);

			//set values
			ActionButton actionBtn = btn.GetComponent<ActionButton> ();
			actionBtn.SetupButton (btnName, tooltip, icon);

			//set btn color based on tier
			Transform bg = btn.transform.FindChild ("Background");
			if (bg != null) {
				UISprite bgSprite = bg.GetComponent<UISprite> ();

				// The background tint depends on the current product: red for CyberTools, green
				// otherwise.
				if (ProductManager.use.product != ProductManager.Product.CyberTools)
					bgSprite.color = Color.green;
				else
					bgSprite.color = Color.red;
			}

			//set tooltip
			I2.Loc.Localize myLabel = btn.transform.Find ("Label").GetComponent<I2.Loc.Localize> ();
			if (myLabel != null) {
				myLabel.SetTerm (tooltip, null);
			}


			// Dictionary.Add throws on a duplicate name, after the button has already been created
			// and added to the list.
			btnLookup.Add (btnName, actionBtn);

			//set on click event
			UIEventListener.Get (btn).onClick += ButtonClick;

			SetWidgetSize ();
		}

		public void SetButtonEnabled (string btnName, bool isEnabled)
		{
			ActionButton actionBtn;
			if (btnLookup.TryGetValue (btnName, out actionBtn)) {
				var setBtnState = actionBtn.gameObject.GetComponent<SetAllButtonsEnabledState> ();
				setBtnState.SetButtonsEnabled (isEnabled);
			}
		}

		public void SetButtonIcon (string btnName, string iconName)
		{
			//set normal icon to local icon
			ActionButton actionBtn;
			if (btnLookup.TryGetValue (btnName, out actionBtn)) {
				actionBtn.icon = iconName;
			}
		}

		public void SetButtonTooltop (string btnName, string tooltip)
		{
			ActionButton actionBtn;
			if (btnLookup.TryGetValue (btnName, out actionBtn)) {
				I2.Loc.Localize myLabel = actionBtn.gameObject.transform.Find ("Label").GetComponent<I2.Loc.Localize> ();
				if (myLabel != null) {
					myLabel.SetTerm (tooltip, null);
				}

				// The visible tooltip is the localized lookup of the trimmed term, while the
				// label's Localize term keeps the untrimmed string.
				actionBtn.tooltip = I2.Loc.ScriptLocalization_CS.Get (tooltip.Trim ());
			}
		}

		void ButtonClick (GameObject go)
		{

			// The name passed on is the game object name, which SetupButton set to btnName.
			if (OnButtonClick != null)
				OnButtonClick (go.name);
		}

		void SetWidgetSize ()
		{
			// Width is 40 for zero or one button, otherwise 48 per button, so three buttons give
			// 144.
			if (buttons.Count <= 1) {
				width = minSize;
			} else {
				width = 48 * buttons.Count;
			}
		}


	}
}
