using UnityEngine;
using System.Collections.Generic;

public class Mouse3D_CustomInput : MonoBehaviour
{
    #region Private Variables

    /// <summary>
    /// List of currently active touches. Only relevant to multi-touch devices.
    /// </summary>

    UICamera.MouseOrTouch[] mMouse = new UICamera.MouseOrTouch[3];

    /// <summary>
    /// List of game objects that are currently being hovered over.
    /// </summary>

    List<Highlighted> mHighlighted = new List<Highlighted>();

    /// <summary>
    /// Currently hovered object.
    /// </summary>

    GameObject mHover;

    /// <summary>
    /// Empty hit returned when nothing is under the mouse.
    /// </summary>

    RaycastHit mEmpty = new RaycastHit();

    /// <summary>
    /// Last time a tooltip-changing action was performed (like moving over a different collider)
    /// </summary>

    float mTooltipTime = 0f;

    /// <summary>
    /// Time of next raycast.
    /// </summary>

    float mNextRaycast = 0f;

    /// <summary>
    /// Object tooltip is being shown for.
    /// </summary>

    GameObject mTooltip;

    GameObject mSel;

    int primaryTouchID = 20;
    int secondaryTouchID = 21;
    int tertiaryTouchID = 22;
    Mouse3D myMouse;

    bool[] buttonStatePrevious = new bool[3];
    bool[] buttonStateCurrent = new bool[3];
    #endregion

    // Public Variables
    public GameObject lastHitGO;
    public Ray lastRay = new Ray();
    public RaycastHit lastHit = new RaycastHit();
    Transform displayPlaneT;

    UICamera myCamera;
    
    private class Highlighted
    {
        public GameObject go;
        public int counter;
    }

    void Awake()
    {
        mMouse[0] = UICamera.GetTouch(primaryTouchID);
        mMouse[1] = UICamera.GetTouch(secondaryTouchID);
        mMouse[2] = UICamera.GetTouch(tertiaryTouchID);
    }

    void OnEnable()
    {
        if (myCamera == null)
            myCamera = PelteTo.FocusCamera.use.gameObject.GetComponent<UICamera>();

        if (displayPlaneT == null)
            displayPlaneT = CADisplayPlane.use.transform;

        if (myMouse == null)
            myMouse = GetComponent<Mouse3D>();

        UICamera.onCustomInput += OnCustomInput;

        // Register some button ids
        myCamera.useMouse = false;
        CAButtonType.RegisterPrimaryButtonID(primaryTouchID);
        CAButtonType.RegisterSecondaryButtonID(secondaryTouchID);
        CAButtonType.RegisterTertiaryButtonID(tertiaryTouchID);

    }

    void OnDisable()
    {
        UICamera.onCustomInput -= OnCustomInput;
        myCamera.useMouse = true;
        CAButtonType.UnregisterPrimaryButtonID(primaryTouchID);
        CAButtonType.UnregisterSecondaryButtonID(secondaryTouchID);
        CAButtonType.UnregisterTertiaryButtonID(tertiaryTouchID);

    }

    void OnCustomInput()
    {
        // Process the touch events
        ProcessMouse_3D();

        // If there is a valid object under the touch, process it
        if (mHover != null)
        {
            float scrollDelta = Input.GetAxis(myCamera.scrollAxisName);
            if (scrollDelta != 0f) UICamera.Notify(mHover, "OnScroll", scrollDelta);
            if (UICamera.showTooltips && mTooltipTime != 0f && mTooltipTime < RealTime.time)
            {
                mTooltip = mHover;
                ShowTooltip(true);
            }
        }
    }

    void ProcessMouse_3D()
    {
        // Update the hovered object

        if (mNextRaycast < RealTime.time)
        {
            mNextRaycast = RealTime.time + 0.02f;

            if (!Mouse3DRaycast(out UICamera.lastHit))
                UICamera.hoveredObject = UICamera.fallThrough;

            if (UICamera.hoveredObject == null)
                UICamera.hoveredObject = UICamera.genericEventHandler;

            for (int i = 0; i < 3; i++)
                mMouse[i].current = UICamera.hoveredObject;
        }

        // Cache the last touch position
        UICamera.lastTouchPosition = Input.mousePosition;

        bool hadDelta = mMouse[0].last != mMouse[0].current;

        if (hadDelta)
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;

        mMouse[0].delta = UICamera.lastTouchPosition - mMouse[0].pos;
        mMouse[0].pos = UICamera.lastTouchPosition;

        bool posChanged = mMouse[0].delta.sqrMagnitude > 0.001f;

        for (int i = 1; i < 3; ++i)
        {
            mMouse[i].pos = mMouse[0].pos;
            mMouse[i].delta = mMouse[0].delta;
        }

        // We don't want to update the last camera while there is a touch happening
        bool isPressed = false;

        // Process all 3 mouse buttons as touches
        for (int i = 0; i < 3; ++i)
        {
            if (Input.GetMouseButton(i))
            {
                UICamera.currentScheme = UICamera.ControlScheme.Mouse;
                isPressed = true;
                break;
            }
        }
        if (isPressed)
        {
            // On the next update, if there is still time set, then it means the mouse
            // has been held still over the same object, and thus should show the tooltip.
            mTooltipTime = 0f;
        }
        else if (posChanged)
        {
            if (!myCamera.stickyTooltip || hadDelta)
            {
                if (mTooltipTime != 0f)
                {
                    mTooltipTime = RealTime.time + myCamera.tooltipDelay;
                }
                else if (mTooltip != null)
                {
                    ShowTooltip(false);
                }
            }
        }
        if (!isPressed && mHover != null && hadDelta)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;
            if (mTooltip != null) ShowTooltip(false);
            UICamera.Notify(mHover, "OnHover", false);
            mHover = null;
        }

        // Process all 3 mouse buttons as touches
        for (int i = 0; i < 3; ++i)
        {
            bool pressed = Input.GetMouseButtonDown(i);
            bool unpressed = Input.GetMouseButtonUp(i);

            if (pressed || unpressed) UICamera.currentScheme = UICamera.ControlScheme.Mouse;

            UICamera.currentTouch = mMouse[i];
            UICamera.currentTouchID = primaryTouchID + i;
            UICamera.currentKey = KeyCode.Mouse0 + i;

            if (pressed)
            {
                UICamera.currentTouch.pressedCam = UICamera.currentCamera;
            }
            else if (UICamera.currentTouch.pressed != null)
            {
                UICamera.currentCamera = UICamera.currentTouch.pressedCam;
            }

            myCamera.ProcessTouch(pressed, unpressed);
            UICamera.currentKey = 0;
        }

        // Reset the current touch
        UICamera.currentTouch = null;

        // If nothing is pressed and the hovered object changed, highlight it
        if (!isPressed && hadDelta)
        {
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;
            mTooltipTime = RealTime.time + myCamera.tooltipDelay;
            mHover = mMouse[0].current;
            UICamera.Notify(mHover, "OnHover", true);
        }
        mMouse[0].last = mMouse[0].current;

        for (int i = 1; i < 3; ++i) mMouse[i].last = mMouse[0].last;
    }
    bool Mouse3DRaycast(out RaycastHit hit)
    {
        for (int i = 0; i < UICamera.list.size; i++)
        {

            UICamera cam = UICamera.list[i];
            if (!cam.enabled || !NGUITools.GetActive(cam.gameObject))
                continue;

            UICamera.currentCamera = cam.cachedCamera;



            // Now project screen coords back into 3D space from the current camera
            Vector3 screenPoint = UICamera.currentCamera.ScreenToViewportPoint(Input.mousePosition);

            Vector3 centeredPoint = screenPoint - new Vector3(0.5f, 0.5f, 0f);// now at 0,0, middle of screen
            Vector3 screenPointAt3d = displayPlaneT.TransformPoint(centeredPoint);
            Vector3 cam2ScreenVector = screenPointAt3d - UICamera.currentCamera.transform.position;

            Ray myRay = new Ray(UICamera.currentCamera.transform.position, cam2ScreenVector.normalized);

            // Apply the same layermask restriction as the standard NGUI implementation
            int mask = UICamera.currentCamera.cullingMask & (int)cam.eventReceiverMask;

            float dist = (cam.rangeDistance > 0f) ? cam.rangeDistance : UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;
            if (Physics.Raycast(myRay, out hit, dist, mask))
            {
                UICamera.hoveredObject = hit.collider.gameObject;
                lastRay = myRay;
                lastHit = hit;
                lastHitGO = hit.collider.gameObject;
                return true;
            }
        }
        hit = mEmpty;
        return false;
    }
    bool IsVisible(ref RaycastHit hit)
    {
        UIPanel p = NGUITools.FindInParents<UIPanel>(hit.collider.gameObject);
        if (p == null || p.IsVisible(hit.point)) return true;
        return false;
    }
    void Highlight(GameObject go, bool highlighted)
    {
        if (go != null)
        {
            // Get rid of invalid entries and look for this game object in the highlight list
            int i = mHighlighted.Count;

            while (i > 0)
            {
                Highlighted ent = mHighlighted[--i];

                if (ent == null || ent.go == null)
                {
                    mHighlighted.RemoveAt(i);
                }
                else if (ent.go == go)
                {
                    if (highlighted)
                    {
                        ++ent.counter;
                    }
                    else if (--ent.counter < 1)
                    {
                        mHighlighted.Remove(ent);
                        UICamera.Notify(go, "OnHover", false);
                    }
                    return;
                }
            }

            // No previous entry found -- so highlight this object if 'highlighted' is set to true
            if (highlighted)
            {
                Highlighted ent = new Highlighted();
                ent.go = go;
                ent.counter = 1;
                mHighlighted.Add(ent);
                UICamera.Notify(go, "OnHover", true);
            }
        }
    }

    public void ShowTooltip(bool val)
    {
        mTooltipTime = 0f;
        UICamera.Notify(mTooltip, "OnTooltip", val);
        if (!val) mTooltip = null;
    }
}
