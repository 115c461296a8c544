/*
 * Sets this object's camera cull mask to a stereo or mono mask, at start and on every
 * VRParameterChange notification. Without a Camera it disables itself and never subscribes.
 */
using UnityEngine;
using PelteTo;

public class SetCameraCullLayers : MonoBehaviour
{
	public LayerMask maskOnMono;
    public LayerMask maskOnStereo;

    void Start()
    {
        if (GetComponent<Camera>() == null)
        {
            enabled = false;
            return;
        }

        NotificationCenter.DefaultCenter().AddObserver(this, "VRParameterChange");
        VRParameterChange();
    }

    void VRParameterChange()
    {
        // When VR is not possible, the camera keeps whatever mask it already has.
        if (!VRController.canDoVR)
            return;

        if (VRController.use.enableStereoscopic)
            GetComponent<Camera>().cullingMask = maskOnStereo.value;
        else
            GetComponent<Camera>().cullingMask = maskOnMono.value;
    }

}
