/*
 * Places this object as a 3D mouse cursor. Each late update it sits either on the object the
 * custom input ray hit or, when nothing or only the Background layer was hit, where that ray meets
 * the display plane, and it always turns to face the focus camera. Start waits for the focus
 * camera and display plane singletons, then subscribes to focus-menu changes and sets
 * setupComplete. The cursor is switched on or off from two places: the zSpaceMouseToggle
 * notification and the focus-menu handler, which also turns NGUI's own mouse input off while the
 * 3D cursor is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class Mouse3D : MonoBehaviour
{
    // Public accessors
    public bool mouse3DIsActive { get { return _use3DMouse; } }

    bool _use3DMouse;
    Camera pickCam;
    UICamera uiCam;
    Transform displayPlaneT;
    public Ray lastRay = new Ray();
    public RaycastHit lastHit = new RaycastHit();
    int backgroundLayer;
    float lastMoveTime;
    Vector2 lastPos;
    bool setupComplete = false;
    Mouse3D_CustomInput customInput;
    bool useMouseInZSpace;

    IEnumerator Start()
    {
        // The observer is registered before the waits, so a toggle that arrives early is held by
        // DoZSpaceMouseToggle until setup completes.
        NotificationCenter.DefaultCenter().AddObserver(this, "zSpaceMouseToggle");
        while (PelteTo.FocusCamera.use == null)
            yield return null;

        pickCam = PelteTo.FocusCamera.use.focusCamera;

        uiCam = pickCam.GetComponent<UICamera>();

        while (CADisplayPlane.use == null)
            yield return null;

        displayPlaneT = CADisplayPlane.use.transform;
        backgroundLayer = LayerMask.NameToLayer("Background");

        customInput = GetComponent<Mouse3D_CustomInput>();

        FocusPanelLogic.FocusMenuManager.use.OnFocusMenuStateChange += HandleOnFocusMenuStateChange;

        setupComplete = true;
    }

    private void zSpaceMouseToggle(Notification n)
    {
        // The notification data must be a bool, or this cast throws.
        bool value = (bool)n.data;
        StartCoroutine(DoZSpaceMouseToggle(value));
    }

    IEnumerator DoZSpaceMouseToggle(bool value)
    {
        // Without this wait, customInput could still be null when it is enabled below. The extra
        // frame after setup lets other startup work finish first.
        while (!setupComplete)
            yield return null;

        yield return null;
        useMouseInZSpace = value;
        customInput.enabled = useMouseInZSpace;
        _use3DMouse = useMouseInZSpace;
    }

    void HandleOnFocusMenuStateChange()
    {
        // The 3D cursor is used on VR whenever the focus menu is hidden, and on zSpace only if the
        // menu is hidden and mouse mode was chosen. In every other case the normal mouse and the
        // OS cursor come back.
        if ((PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.VR &&
            FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.hidden) ||
            (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace &&
            FocusPanelLogic.FocusMenuManager.use.state == FocusPanelLogic.FocusMenuManager.State.hidden &&
            useMouseInZSpace))
        {
            customInput.enabled = true;
            _use3DMouse = true;
            foreach (var cam in UICamera.list)
            {
                cam.useMouse = false;
            }
        }
        else
        {
            uiCam.useMouse = true;
            customInput.enabled = false;
            _use3DMouse = false;
            Cursor.visible = true;
            foreach (var cam in UICamera.list)
            {
                cam.useMouse = true;
            }
        }
    }

    void LateUpdate()
    {
        if (!_use3DMouse)
            return;

        if (displayPlaneT == null)
            return;

        if (customInput == null)
            return;

        // Hides the OS cursor every frame while active. Only the focus-menu handler shows it
        // again.
        Cursor.visible = false;

        if (customInput.lastHitGO == null || 
            customInput.lastHitGO.layer == backgroundLayer)
                PlaceOnScreenPlane();
        else
            PlaceOnPick();

        Debug.DrawRay(lastRay.origin, lastRay.direction, Color.red);
    }

    void PlaceOnScreenPlane()
    {
        if (displayPlaneT == null)
            return;

        Plane myPlane = new Plane(displayPlaneT.forward, displayPlaneT.position);

        float distance;
        myPlane.Raycast(customInput.lastRay, out distance);

        transform.position = customInput.lastRay.GetPoint(distance);
        // LookRotation of the vector from cursor to camera points the cursor's forward axis at the
        // camera.
        transform.rotation = Quaternion.LookRotation(pickCam.transform.position - transform.position);
    }

    void PlaceOnPick()
    {
        transform.position = customInput.lastHit.point;
        transform.rotation = Quaternion.LookRotation(pickCam.transform.position - transform.position);
    }
}
