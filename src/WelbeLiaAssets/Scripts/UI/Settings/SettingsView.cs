/*
 * Slides the settings panel between its shown position at the origin and a hidden position 425
 * units above, with a TweenPosition. It tracks the shown state so callers can toggle it, and
 * offers the same editor test flags as the login and register views.
 */
using UnityEngine;

public class SettingsView : MonoBehaviour
{
    //For when we are testing this in the editor
    public bool TestShow;
    public bool TestHide;
    /// <summary>
    /// Flips only when a TweenPosition is found, so without one the panel stays reported as hidden.
    /// </summary>
    bool isCurrentlyShown = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each flag triggers one call and then clears itself.
        if (TestShow)
        {
            ShowWindow();
            TestShow = false;
        }
        if (TestHide)
        {
            HideWindow();
            TestHide = false;
        }
    }

    /// <summary>
    /// Repeated calls while shown are ignored; the tween starts from the current position.
    /// </summary>
    public void ShowWindow()
    {
        if (isCurrentlyShown == true)
        {
            return;
        }

        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.from = transform.localPosition;
            tp.to = new Vector3(0, 0, 0);
            tp.PlayForward();
            isCurrentlyShown = true;
        }
    }

    public void HideWindow()
    {
        if (isCurrentlyShown == false)
        {
            return;
        }

        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null)
        {
            tp.from = transform.localPosition;
            tp.to = new Vector3(0, 425, 0);
            tp.PlayForward();
            isCurrentlyShown = false;
        }
    }

    public bool IsShown()
    {
        return isCurrentlyShown;
    }
}
