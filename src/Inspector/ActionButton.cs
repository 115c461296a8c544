/*
 * Wraps one NGUI button so its icon sprite, tooltip text, enabled state and object name can be set
 * through properties. Awake picks which UIButton to drive and finds the enable helper, and
 * SetupButton fills the tooltip, icon and name in one call.
 */
using UnityEngine;
using I2.Loc;

namespace BrideDor{
	public class ActionButton : MonoBehaviour {

		public UISprite     myIcon;
		public UILabel      myTooltip;

		private UIButton 	myButton;
		private SetAllButtonsEnabledState setBtnState;
		
		void Awake()
		{
			UIButton[] buttons = this.GetComponents<UIButton>();
			
			foreach(UIButton button in buttons)
			{
				// Of the UIButton components on this object, only the one whose tween target is
				// the icon's object is kept; if none matches, myButton stays null.
				if (button.tweenTarget == myIcon.gameObject){
					myButton = button;
					break;
				}
			}

			setBtnState = GetComponent<SetAllButtonsEnabledState>();
		}

		/// <summary>
		/// The getter reads the matched UIButton, while the setter goes through
		/// SetAllButtonsEnabledState instead.
		/// </summary>
		public bool isEnabled
		{
			get{
				return myButton.isEnabled;
			}
			set{
				setBtnState.SetButtonsEnabled(value);
			}
		}

		public string tooltip
		{
			get{
				return myTooltip.text;
			}
			set{
				myTooltip.text = value;
			}
		}

		public string icon
		{
			get{
				return myIcon.spriteName;
			}	
			set{
				myIcon.spriteName = value;
				// The button's normal sprite is kept equal to the icon so the unpressed state
				// shows the new icon.
				myButton.normalSprite = value;
			}
		}

		public string name
		{
			get{
				return gameObject.name;
			}
			set{
				gameObject.name = value;
			}
		}

		public void SetupButton(string btnName, string buttonTooltip, string buttonIconName)
		{

			tooltip = buttonTooltip;
			icon = buttonIconName;
			name = btnName;
		}
	}
}
