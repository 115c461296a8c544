/*
 * Posts a VR_FlipEyes notification when F5 is pressed, but only on the VR or zSpace hardware
 * platforms.
 */
using UnityEngine;

public class FlipEyes_F5 : MonoBehaviour {

    void Update()
    {
        if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.VR ||
            PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
        {
            // GetKeyDown is true only in the frame of the press, so holding F5 posts once.
            if (Input.GetKeyDown(KeyCode.F5))
                NotificationCenter.DefaultCenter().PostNotification(this, "VR_FlipEyes");
        }

    }
}
