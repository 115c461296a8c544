/*
 * Switches a zSpace setup between 3D mouse and stylus input from two UI buttons. It keeps the
 * buttons, the focus camera's cull mask and the 3D mouse controller in step with zSpaceMouseState.
 * Mouse changes reach Mouse3D through zSpaceMouseToggle, posted one frame after Mouse3DController
 * is updated, and stylus changes go out as zSpaceStylusToggle. ApplyHardwarePlatform runs on every
 * ApplicationVariables change and compares against the previous platform. Entering zSpace resets
 * to stylus, staying on zSpace reapplies mouse mode, and any other platform hides both buttons.
 */
using UnityEngine;
using System.Collections;
using PelteTo;

public class Mouse3D_Stylus_Toggle : MonoBehaviour
{
    public bool zSpaceMouseState;
    public GameObject buttonToTurnOn;
    public GameObject buttonToTurnOff;
    public LayerMask maskForMouse;
    public LayerMask maskForStylus;

    Camera focusCam;
    /// <summary>
    /// Holds the enum's default until the first ApplyHardwarePlatform call stores the real
    /// platform.
    /// </summary>
    ApplicationVariables.HardwarePlatform previousHardwarePlatform;

    IEnumerator Start()
    {
        yield return null; // due to init order
        ApplicationVariables.use.OnChange += ApplyHardwarePlatform;
        ApplyHardwarePlatform();
    }

    void Update()
    {
        // While mouse mode is on, the mouse cull mask is rewritten every frame, overriding any
        // other change to the camera's mask.
        if (zSpaceMouseState)
            SetMask();
    }

    public void ClickMouseOn()
    {
        StartCoroutine(TurnMouseOn());
        TurnStylusOff();
        zSpaceMouseState = true;
        SetButtonStates();
        SetMask();
    }

    public void ClickMouseOff()
    {
        StartCoroutine(TurnMouseOff());
        TurnStylusOn();
        zSpaceMouseState = false;
        SetButtonStates();
        SetMask();
    }

    /// <summary>
    /// Only the button that switches away from the current mode is active, so mouse mode shows
    /// buttonToTurnOff.
    /// </summary>
    void SetButtonStates()
    {
        if (zSpaceMouseState)
        {
            buttonToTurnOn.SetActive(false);
            buttonToTurnOff.SetActive(true);
        }
        else
        {
            buttonToTurnOn.SetActive(true);
            buttonToTurnOff.SetActive(false);
        }
    }

    void SetMask()
    {
        // The camera is cached on first use, and FocusCamera.use must exist by then.
        if (focusCam == null)
            focusCam = PelteTo.FocusCamera.use.GetComponent<Camera>();

        if (zSpaceMouseState)
            focusCam.cullingMask = maskForMouse;
        else
            focusCam.cullingMask = maskForStylus;
    }

    void ApplyHardwarePlatform()
    {
        // Coming into zSpace from another platform always starts in stylus mode.
        if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace &&
            previousHardwarePlatform != ApplicationVariables.HardwarePlatform.zSpace)
        {
            if (zSpaceMouseState)
            {
                zSpaceMouseState = false;
            }
            SetButtonStates();
            SetMask();
        }
        else if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace &&
            previousHardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
        {
            if (zSpaceMouseState)
            {
                // Odd intermidrate 3D Mouse Setup likely due to other scripts doing there own updates
                // This just makes sure that the objects and variables are all updated properly   
                Mouse3DController.use.enable3DMouse = true;
                zSpaceMouseState = true; 

                SetButtonStates();
                SetMask();
            }
        }
        else
        {
            if (zSpaceMouseState)
            {
                TurnMouseOn();
                zSpaceMouseState = false;
                SetMask();
            }
            buttonToTurnOn.SetActive(false);
            buttonToTurnOff.SetActive(false);
        }
        // Stored last so the next call can tell a platform transition from a repeat.
        previousHardwarePlatform = ApplicationVariables.use.hardwarePlatform;
    }

    IEnumerator TurnMouseOn()
    {

        Mouse3DController.use.enable3DMouse = true;

        // The controller flag is set one frame before Mouse3D is notified.
        yield return null;

        NotificationCenter.DefaultCenter().PostNotification(this, "zSpaceMouseToggle", true);
    }

    void TurnStylusOn()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "zSpaceStylusToggle", true);
    }

    IEnumerator TurnMouseOff()
    {
        Mouse3DController.use.enable3DMouse = false;

        yield return null;

        NotificationCenter.DefaultCenter().PostNotification(this, "zSpaceMouseToggle", false);
    }

    void TurnStylusOff()
    {
        NotificationCenter.DefaultCenter().PostNotification(this, "zSpaceStylusToggle", false);
    }

}
