/*
 * Wraps a UIButton as an inspector toggle with a tooltip, an icon, a name and two visual states.
 * Awake reads the button's default, pressed, hover and disabled colors. isBlocked and isToggled
 * then swap the button's default and hover colors between those values and reapply the Normal or
 * Disabled state according to isEnabled. SetupButton sets the tooltip, icon and GameObject name in
 * one call.
 */
using UnityEngine;

namespace BrideDor {
    public class Inspector_ToggleButton : MonoBehaviour
    {
        public UILabel myTooltip;
        public UISprite myIcon;

        private bool _isBlocked;
        private bool _isToggled;

        private UIButton myButton;

        private Color defaultColor;
        private Color hovorColor;
        private Color toggledColor;
        private Color disabledColor;

        public bool isEnabled {
            get { return myButton.isEnabled; }
            set { myButton.isEnabled = value;}
        }

        public string tooltip {
            get { return myTooltip.text; }
            set { myTooltip.text = value; }
        }

        public string icon {
            get { return myIcon.spriteName; }
            set { 
                myIcon.spriteName = value;
                myButton.normalSprite = value;
                // The icon name also becomes the button's normal sprite, and the icon is resized
                // to its sprite's native pixel size.
                myIcon.MakePixelPerfect();
            }
        }

        //this allows me to do iToggleButton.name = "xxx";
        public new string name {
            get { return gameObject.name;}
            set { gameObject.name = value;}
        }

        public bool isBlocked {
            get { return _isBlocked; }
            set {

                // Setting the current value returns early, so colors and state are not reapplied.
                if (_isBlocked == value) {
                    return;
                }
                _isBlocked = value;

                // isToggled writes these same two colors, so whichever property changed last
                // decides them; for example, blocking and then toggling shows the toggled colors.
                myButton.defaultColor = (_isBlocked)? disabledColor : defaultColor;
                myButton.hover = (_isBlocked) ? disabledColor : hovorColor;

                if (isEnabled) {
                    myButton.SetState(UIButtonColor.State.Normal, false);
                } else {
                    myButton.SetState(UIButtonColor.State.Disabled, false);
                }
            }
        }

        public bool isToggled {
            get { return _isToggled; }
            set {

                if (value == _isToggled) {
                    return;
                }
                _isToggled = value;

                myButton.defaultColor = (_isToggled)? toggledColor : defaultColor;
                myButton.hover = (_isToggled) ? toggledColor : hovorColor;

                if (isEnabled) {
                    myButton.SetState(UIButtonColor.State.Normal, false);
                }
                else {
                    myButton.SetState(UIButtonColor.State.Disabled, false);
                }
            }
        }

        // Setup the button
        public void SetupButton(string btnName, string buttonTooltip, string buttonIconName) {
            tooltip = buttonTooltip;
            icon = buttonIconName;
            name = btnName;
        }
        /// <summary>
        /// Every property above goes through myButton, so none of them may be used before Awake has
        /// cached it.
        /// </summary>
        private void Awake()
        {
            myButton = GetComponent<UIButton>();
            defaultColor = myButton.defaultColor;
            toggledColor = myButton.pressed; //colors aren't initialized until the first frame, just use pressed color for now
            hovorColor = myButton.hover;

            disabledColor = myButton.disabledColor;
        }
    }
}
