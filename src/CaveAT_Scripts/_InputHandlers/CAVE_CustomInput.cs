/*
 * Drives NGUI's custom-input hook from a tracked wand, so that the wand's ray and trigger act on
 * UI colliders like a touch. Awake takes one touch slot, subscribes OnCustomInput and turns off
 * mouse input on myUICamera. Each callback runs ProcessWand, which raycasts, updates hover
 * highlighting and tooltip timers, turns the trigger state into press and release edges, and
 * passes them to ProcessTouch through UICamera's static current-touch fields. Highlight keeps a
 * count per object, so OnHover events fire only on the first highlight and the last unhighlight.
 */
using UnityEngine;
using System.Collections.Generic;

public class CAVE_CustomInput : MonoBehaviour {
    
    public UICamera myUICamera;
    
    /// <summary>
    /// Touch slot shared by GetTouch, CAButtonType registration and currentTouchID; all wand events
    /// go through this one slot.
    /// </summary>
    private int primaryTouchID = 20;
    private UICamera.MouseOrTouch wandTrigger = new UICamera.MouseOrTouch();

    RaycastHit mEmpty = new RaycastHit();
    Vector2 lastScreenIntersect = Vector2.zero;
    List<Highlighted> mHighlighted = new List<Highlighted>();
    GameObject mTooltip;
    GameObject mHover;
    GameObject mSel;
    float mTooltipTime;
    float mNextRaycast;
    bool buttonStatePrevious = false;
    bool buttonStateCurrent = false;

    void Awake ()
    {
        // Uses the touch object UICamera returns for this ID in place of the one built by the
        // field initializer.
        wandTrigger = UICamera.GetTouch(primaryTouchID);
        CAButtonType.RegisterPrimaryButtonID(primaryTouchID);
        UICamera.onCustomInput += OnCustomInput;

        myUICamera.useMouse = false;
    }

    void OnDestroy ()
    {
        // Unsubscribing keeps the static event from calling into a destroyed component.
        UICamera.onCustomInput -= OnCustomInput;
    }

    void OnCustomInput () 
    {
        ProcessWand();
        
        // A zero mTooltipTime means no tooltip is pending, and ShowTooltip sets it back to zero,
        // so each pending tooltip fires once.
        if (mHover != null && UICamera.showTooltips && mTooltipTime != 0f && mTooltipTime < RealTime.time)
        {
            mTooltip = mHover;
            ShowTooltip(true);
        }
    }

    private Vector3 prevStylusPosition = Vector3.zero;
    private Quaternion prevStylusRotation = Quaternion.identity;
    
    void ProcessWand ()
    {
        if (mNextRaycast < RealTime.time)
        {
            // Throttles raycasting to once per 0.02 seconds; between casts, wandTrigger.current
            // keeps the last hovered object.
            mNextRaycast = RealTime.time + 0.02f;
            
            // Perform a raycast to see what's hit, if anything
            if (!WandRaycast(out UICamera.lastHit))
            {
                // Nothing was hit
                UICamera.hoveredObject = UICamera.fallThrough;
                // Stores an empty hit so CAVE_Wand does not keep reporting an old hit.
                CAVE_Wand.use.lastHit = mEmpty;
            }
            else
            {
                CAVE_Wand.use.lastHit = UICamera.lastHit;
            }

            if (UICamera.hoveredObject == null)
            {
                // If fallThrough is also null, events go to genericEventHandler.
                UICamera.hoveredObject = UICamera.genericEventHandler;
            }

            wandTrigger.current = UICamera.hoveredObject;
        }

        // Update the position and delta
        UICamera.lastTouchPosition = Vector2.zero;
        bool pressed = wandTrigger.last != wandTrigger.current;
        if (pressed) UICamera.currentScheme = UICamera.ControlScheme.Mouse;
        // lastTouchPosition is always zero here, so after the first frame the delta is zero and
        // wand movement is detected by pose below.
        wandTrigger.delta = UICamera.lastTouchPosition - wandTrigger.pos;
        wandTrigger.pos = UICamera.lastTouchPosition;

        bool hadDelta = (wandTrigger.delta.sqrMagnitude > 0.001f);

        // Move or Press tooltip
        bool buttonPressed = CAVE_Wand.use.triggerIsPressed;    
        // Any change of wand position or rotation from the stored pose counts as movement.
        if (CAVE_Wand.use.transform.position != prevStylusPosition || CAVE_Wand.use.transform.rotation != prevStylusRotation)
        {
            hadDelta = true; 
        }

        // Holding the trigger cancels any pending tooltip.
        if (buttonPressed)
        {
            mTooltipTime = 0f;
        }
        else if (hadDelta && mHover != wandTrigger.current)
        {
            // Moving onto another object restarts a pending tooltip delay; otherwise a shown
            // tooltip is hidden.
            if (mTooltipTime != 0f)
            {
                if (myUICamera != null) mTooltipTime = Time.realtimeSinceStartup + myUICamera.tooltipDelay;
            }
            else if (mTooltip != null && myUICamera != null)
            {
                ShowTooltip(false);
            }
        }

        // Hide the tooltip if the object was unhovered
        if (!buttonPressed && mHover != null && mHover != wandTrigger.current)
        {
            // Leaving the hovered object hides its tooltip and drops one highlight count before
            // mHover is cleared.
            UICamera.currentScheme = UICamera.ControlScheme.Mouse;
            
            if (mTooltip != null && myUICamera != null)
            {
                ShowTooltip(false);
            }
            Highlight(mHover, false);
            mHover = null;
        }
        
        // Edge detection: previous false and current true gives justPressed; previous true and
        // current false gives justReleased; equal states give neither.
        buttonStatePrevious = buttonStateCurrent;
        buttonStateCurrent = CAVE_Wand.use.triggerIsPressed;

        // Determine the proper state 
        bool justPressed = false;
        if (buttonStateCurrent == true && buttonStatePrevious == false)
        {
            justPressed = true;
        }
        bool justReleased = false;
        if (buttonStateCurrent == false && buttonStatePrevious == true)
        {
            justReleased = true;
        }

        // currentTouch points at the wand touch only while ProcessTouch runs and is nulled right
        // after.
        UICamera.currentTouch = wandTrigger;
        UICamera.currentTouchID = primaryTouchID;

        if (justPressed)
        {
            // The camera at press time is kept, so events during a held press go back to that
            // camera.
            UICamera.currentTouch.pressedCam = UICamera.currentCamera;
        }
        else if (UICamera.currentTouch.pressed != null)
        {
            UICamera.currentCamera = UICamera.currentTouch.pressedCam;
        }

        myUICamera.ProcessTouch(justPressed, justReleased);
        UICamera.currentTouch = null;

        // Show a new tooltip
        if (!buttonPressed && mHover != wandTrigger.current)
        {
            // A new hover starts the tooltip delay and adds one highlight count.
            if (myUICamera != null) mTooltipTime = Time.realtimeSinceStartup + myUICamera.tooltipDelay;
            mHover = wandTrigger.current;
            Highlight(mHover, true);
        }
    }

    bool WandRaycast (out RaycastHit hit)
    {        
        // Cameras are tried in list order and the first hit wins; currentCamera is left set to the
        // last camera tried.
        for (int i = 0; i < UICamera.list.size; ++i)
        {
            UICamera cam = UICamera.list[i];
           
            if (!cam.enabled || !NGUITools.GetActive(cam.gameObject))
                continue;
            UICamera.currentCamera = cam.cachedCamera;
            Ray ray = CAVE_Wand.use.wandRay;
            Debug.DrawRay(ray.origin, ray.direction);
            
            // Cast a ray into the screen
            int mask = UICamera.currentCamera.cullingMask & (int)cam.eventReceiverMask;
            // The mask keeps only layers in both the culling and event masks. The range is
            // rangeDistance when positive, otherwise far minus near: near 0.3 and far 1000 give
            // 999.7.
            float dist = (cam.rangeDistance > 0f) ?
                cam.rangeDistance : UICamera.currentCamera.farClipPlane - UICamera.currentCamera.nearClipPlane;

            if (Physics.Raycast(ray, out hit, dist, mask))
            {
                UICamera.hoveredObject = hit.collider.gameObject;                    
                return true;
            }
        }
        hit = mEmpty;
        return false;
    }

    // NOTE: This method of determining if we hit is not entirely accurate
    // The raycast can stop if it hits anything, and doesn't necessarily hit something in a UIPanel
    bool IsVisible (ref RaycastHit hit)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(hit.collider.gameObject);
        if (panel == null || panel.IsVisible(hit.point)) return true;
        return false;
    }

    /// <summary>
    /// Entry in mHighlighted that pairs an object with its highlight count.
    /// </summary>
    private class Highlighted
    {
        public GameObject go;

        // Highlighting is counted, not toggled. This counter keeps tally of highlight states.
        public int counter;
    }

    void Highlight (GameObject go, bool highlighted)
    {
        if (go != null)
        {
            int i = mHighlighted.Count;

            // Scans backward so that removing dead entries (null, or destroyed object) does not
            // skip items.
            while (i > 0)
            {
                Highlighted hl = mHighlighted[--i];
                
                if (hl == null || hl.go == null)
                {
                    mHighlighted.RemoveAt(i);
                }
                else if (hl.go == go)
                {
                    if (highlighted)
                    {
                        ++hl.counter;
                    }
                    else if (--hl.counter < 1)
                    {
                        // Two highlights give counter 2; one unhighlight leaves 1 with no event; a
                        // second reaches 0, removes the entry and sends OnHover false.
                        mHighlighted.Remove(hl);
                        UICamera.Notify(go, "OnHover", false);
                    }
                    return;
                }
            }

            // An untracked object gets an entry with counter 1 and OnHover true; unhighlighting an
            // untracked object does nothing.
            if (highlighted)
            {
                Highlighted h = new Highlighted();
                h.go = go;
                h.counter = 1;
                mHighlighted.Add(h);
                UICamera.Notify(go, "OnHover", true);
            }
        }
    }

    public void ShowTooltip(bool val)
    {
        // Resets the timer so no tooltip stays pending; hiding also forgets mTooltip.
        mTooltipTime = 0;
        UICamera.Notify(mTooltip, "OnTooltip", val);
        if (!val) mTooltip = null;
    }
}
