/*
 * Refreshes the shared display plane just before the camera this component sits on culls. Unity
 * calls OnPreCull only for scripts on a camera.
 */
using UnityEngine;
using PelteTo;

public class SetCAPlaneOnPreCull : MonoBehaviour
{
    void OnPreCull()
    {
        CADisplayPlane.use.UpdateDisplay();
    }

}
