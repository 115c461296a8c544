/*
 * Configures a simple NGUI button's name, label text, widget size and color scheme; SetupButton
 * applies all four, after Awake has cached the UIButton and UIWidget.
 */
using UnityEngine;

public class SimpleButtons : MonoBehaviour {
    public UILabel myLabel;

    private UIButton myButton;
    private UIWidget myWidget;

    public Vector2 size {
        get { return new Vector2(myWidget.width, myWidget.height); }
        set { 
            // Components are truncated to int, so a size of 120.7 by 40.9 becomes 120 by 40.
            myWidget.width = (int)value.x;
            myWidget.height = (int)value.y;
        }
    }

    public string text {
        get { return myLabel.text; }
        set { myLabel.text = value; }
    }

    public Color color {
        get { return myButton.hover; }
        // One color yields four states that differ only in alpha: default 0.75, hover 1, pressed
        // 0.5, disabled 0.25. The getter returns hover, so it reads back the given color with
        // alpha 1.
        set { 
            Color cacheColor = value;
            cacheColor.a = .75f;
            myButton.defaultColor = cacheColor;

            cacheColor.a = 1f;
            myButton.hover = cacheColor;

            cacheColor.a = 0.5f;
            myButton.pressed = cacheColor;

            cacheColor.a = 0.25f;
            myButton.disabledColor = cacheColor;

            myButton.UpdateColor(true);
        }
    }

    //this allows me to do iToggleButton.name = "xxx";
    public new string name {
        get { return gameObject.name;}
        set { gameObject.name = value;}
    }

    private void Awake() {
        myButton = GetComponent<UIButton>();
        myWidget = GetComponent<UIWidget>();
    }

    // Setup the button
    public void SetupButton(string buttonName, string buttonText, Vector2 buttonSize, Color buttonColor) {
        name = buttonName;
        text = buttonText;
        size = buttonSize;
        color =  buttonColor;
    }
}
