using System.Collections.Generic;
using UnityEngine;

namespace BrideDor {
    /// <summary>
    /// Provides function to add a row of buttons that act like toggles
    /// The buttons size and gap space are fixed.
    /// </summary>
    public class ToggleWidget : InspectorWidget
    {
        public GameObject buttonPrefab;
        public bool oneMustBeActive = true;
        public event System.Action<string> OnButtonClick;

        private string _activeButtonName = string.Empty;

        //The named buttons added to the list
        private Dictionary<GameObject,string> buttonNameLookup = new Dictionary<GameObject,string>();
        private List<Inspector_ToggleButton> buttons = new List<Inspector_ToggleButton>();

        //setup
        private int gap = 3;
        private int buttonSize = 48;
        private int minSize = 40;

        public string activeButtonName {
            get{ return _activeButtonName;}
        }

        //adds a single toggle button with name X using X iconName.
        public Inspector_ToggleButton AddButton(string iconName, string buttonName, bool isDefault, string toolTip) {
            int numberOfButtons = buttonNameLookup.Count;
            Vector3 myVector = new Vector3(numberOfButtons * buttonSize, 32, 0);
            GameObject cachedBT = NGUITools.AddChild(gameObject, buttonPrefab);
            cachedBT.transform.localPosition = myVector;
            
            Inspector_ToggleButton itb = cachedBT.GetComponent<Inspector_ToggleButton>();
            itb.name = buttonName;
            itb.tooltip = toolTip;
            itb.icon = iconName;
            itb.isToggled = isDefault;

            buttons.Add(itb);

            if (isDefault) {
                _activeButtonName = buttonName;
            }

            I2.Loc.Localize local = cachedBT.transform.Find("Label").GetComponent<I2.Loc.Localize>();
            if (local != null) {
                local.SetTerm(toolTip, null);
            }
            
            buttonNameLookup.Add(cachedBT, buttonName);
            UIEventListener.Get(cachedBT).onClick += OnClick;

            SetWidgetSize();

            return itb;
        }

        public Inspector_ToggleButton GetButton(string buttonName) {
            
            foreach (Inspector_ToggleButton button in buttons) {
                if (button.name == buttonName) {
                    return button;
                }
            }
            return null;
        }

        // Set which Button is active using its name
        public void SetButtonActive (string buttonName) {
            _activeButtonName = buttonName;
            foreach (Inspector_ToggleButton button in buttons) {
                button.isToggled = (button.name == _activeButtonName)? true : false;
            }
        }

        //Sets widget size based on # of buttons and their size
        private void SetWidgetSize () {
            int myWidth = 0;           
            if (buttonNameLookup.Count > 0) {
                myWidth = (buttonNameLookup.Count * buttonSize) + ((buttonNameLookup.Count - 1) * gap);
            }
            width = Mathf.Max(myWidth,minSize);
        }

        //Toggle buttons, make sure the callback is only sent if the button is active and that toggling is working. 
        private void OnClick (GameObject go) {

            string buttonName;
            if (buttonNameLookup.TryGetValue(go, out buttonName)) {

                //get the typical button
                Inspector_ToggleButton itbutton = go.GetComponent<Inspector_ToggleButton>();

                //if isBlocked -> return
                if (itbutton.isBlocked) {
                    return;
                }

                //toggle the button on/off - people can turn it off
                if (_activeButtonName == buttonName && !oneMustBeActive) {
                    _activeButtonName = string.Empty;
                } else {

                    //otherwise the button has to be forced on
                    if (buttonName == _activeButtonName) {
                        return;
                    }

                    _activeButtonName = buttonName;
                }

                //force toggle all buttons against the name of the button pressed
                foreach (Inspector_ToggleButton button in buttons) {
                    button.isToggled = (button.name == _activeButtonName)? true : false; 
                }

                if (OnButtonClick != null) {
                    OnButtonClick(buttonName);
                }

            }
        }
    }
}
