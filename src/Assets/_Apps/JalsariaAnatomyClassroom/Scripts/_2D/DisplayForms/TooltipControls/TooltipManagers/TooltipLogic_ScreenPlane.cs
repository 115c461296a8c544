/*
 * Base for screen-plane tooltips. Subclasses call SetTooltip to instantiate the tooltip prefab
 * under this transform and ClearTooltips to destroy every tip spawned so far, with the tips
 * tracked in tooltipGOs. allowTooltip is false on the zSpace hardware platform and is rechecked
 * whenever the focus menu changes state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class instantiates a tooltip manager in the correct place given and mouse position
/// and world location.
/// </summary>
public class Tooltip_ScreenPlane : MonoBehaviour 
{
    public GameObject tooltip;

    private Vector3 offset = Vector3.zero;
    protected bool allowTooltip = true;

    private List<GameObject> tooltipGOs = new List<GameObject>();

    public virtual void Start()
    {
        // The focus-menu hook is attached only if the manager exists when Start runs.
        if(FocusPanelLogic.FocusMenuManager.use != null)
        {
            FocusPanelLogic.FocusMenuManager.use.OnFocusMenuStateChange += HandleOnFocusMenuStateChange;
        }

        SetAllowFlag();
    }

    void HandleOnFocusMenuStateChange()
    {
        SetAllowFlag();
    }

    void SetAllowFlag()
    {
        allowTooltip = PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace ? false : true;
    }

    public void ClearTooltips()
    {
        // Destroys every tracked tip, then empties the list so later clears don't touch destroyed
        // objects.
        foreach(GameObject go in tooltipGOs)
        {
            Destroy(go);
        }
        tooltipGOs.Clear();
    }

    public void SetTooltip(string str)
    {
        GameObject tip = Instantiate(tooltip) as GameObject;
        tip.transform.parent = (transform);
        Vector3 pos = UICamera.lastTouchPosition;
        // Touch position components are truncated toward zero, e.g. (12.7, 40.2, 0) becomes (12,
        // 40, 0), and used as the local position.
        for(int i = 0; i < 3; i++)
        {
            pos[i] = (int)pos[i];
        }
        
        tip.transform.localPosition = pos + offset;
        tip.transform.localRotation = Quaternion.identity;
        tip.transform.localScale = Vector3.one;
		// DontRequireReceiver lets a prefab without a SetString handler spawn without an error.
		tip.SendMessage("SetString", str, SendMessageOptions.DontRequireReceiver);

        tooltipGOs.Add(tip);
    }

    public void SetTooltip(string str, Vector3 pos)
    {
        GameObject tip = Instantiate(tooltip) as GameObject;
        tip.transform.parent = (transform);
        // This overload places the tip at a world position; rotation and scale are still reset
        // relative to this transform.
        tip.transform.position = pos;

        tip.transform.localRotation = Quaternion.identity;
        tip.transform.localScale = Vector3.one;
        tip.SendMessage("SetString", str, SendMessageOptions.DontRequireReceiver);

        tooltipGOs.Add(tip);
    }
}
