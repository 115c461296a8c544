/*
 * Button that toggles fullscreen when clicked and leaves fullscreen on Escape. It swaps its sprite
 * and localized tooltip whenever the display manager reports a fullscreen change.
 */
using UnityEngine;
using PelteTo;
using I2.Loc;

public class FullscreenToggle : MonoBehaviour {
    public string fullscreenSprite;
    public string windowedSprite;
    public UILabel myTooltip;
    private UIButton _myButton;

    void Awake()
    {
        _myButton = GetComponent<UIButton>();
    }

    void Start()
    {

        PelteTo.DisplayManager.use.OnFullscreenFlip += HandleOnFullscreenFlip;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && DisplayManager.use.isFullscreen)
        {
            DisplayManager.use.ToggleFullscreen();
        }
    }

    /// <summary>
    /// The button shows the action it will perform: while fullscreen it shows the windowed sprite
    /// and "Exit full screen".
    /// </summary>
    void HandleOnFullscreenFlip(bool isFullscreen)
    {
        if (isFullscreen)
        {
            _myButton.normalSprite = windowedSprite;
            myTooltip.text = ScriptLocalization_CS.Get("Exit full screen");
        }
        else
        {
            _myButton.normalSprite = fullscreenSprite;
            myTooltip.text = ScriptLocalization_CS.Get("Full screen");
        }

        // Resetting to the Normal state makes the button display the newly assigned normal sprite.
        _myButton.SetState(UIButtonColor.State.Normal, false);
    }

    void OnClick()
    {
        PelteTo.DisplayManager.use.ToggleFullscreen();
    }
}
