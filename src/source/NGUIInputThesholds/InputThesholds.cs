/*
 * Lazily created singleton on the shared spawned root object. It copies NGUI click and drag
 * thresholds onto each UICamera in UICamera.list at the time of the call.
 */
using UnityEngine;


public class InputThesholds : SpawnedSingleton
{
    static InputThesholds _use;
    public static InputThesholds use
    {
        get
        {
            // Unity's overloaded null test treats a destroyed component as missing, so Init adds a
            // fresh one.
            if (!_use)
                Init();
            return _use;
        }
    }

    public static void Init()
    {
        if (_use != null)
            return;
        else
            _use = SpawnedSingleton.rootGO.AddComponent<InputThesholds>();
    }


    /// <summary>
    /// Only cameras already in the list are updated, so cameras created later keep their own values
    /// until this is called again.
    /// </summary>
    public void SetMouseClickThreshold(float valueToSet)
    {
        foreach (UICamera cam in UICamera.list)
        {
            cam.mouseClickThreshold = valueToSet;
        }
    }

    public void SetMouseDragThreshold(float valueToSet)
    {
        foreach (UICamera cam in UICamera.list)
        {
            cam.mouseDragThreshold = valueToSet;
        }
    }

    public void SetTouchClickThreshold(float valueToSet)
    {
        foreach (UICamera cam in UICamera.list)
        {
            cam.touchClickThreshold = valueToSet;
        }
    }

    public void SetTouchDragThreshold(float valueToSet)
    {
        foreach (UICamera cam in UICamera.list)
        {
            cam.touchDragThreshold = valueToSet;
        }
    }

}
