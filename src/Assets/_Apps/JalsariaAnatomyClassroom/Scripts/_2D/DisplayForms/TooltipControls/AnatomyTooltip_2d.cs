/*
 * Shows the hovered object's Label text as a tooltip when a "TooltipOnAnatomy" notification
 * arrives, using the spawning and clearing it inherits from Tooltip_ScreenPlane. Start runs
 * base.Start first, which sets allowTooltip and hooks focus-menu changes, and then subscribes.
 */
using UnityEngine;
using PelteTo;
using ImageEffects;

public class AnatomyTooltip_2d : Tooltip_ScreenPlane
{
	public override void Start()
	{
		base.Start();

		NotificationCenter.DefaultCenter().AddObserver(this,"TooltipOnAnatomy");
    }
    
    private void TooltipOnAnatomy(Notification notification)
    {
        if(!allowTooltip || !PelteTo.LabelController.Instance.allowLabels)
        {
            ClearTooltips();
            return;
        }
        
        GameObject sender = notification.sender.gameObject;
        bool isHover = (bool)notification.data;
        
        // Every notification removes the previous tooltip, so a hover-off notification (data
        // false) only clears.
        ClearTooltips();
        
        if (isHover)
        {
            PelteTo.Label tooltipScript = sender.GetComponent<PelteTo.Label>();
            if(tooltipScript == null) { return; }

            string toolTipString = tooltipScript.label;

            if(PelteTo.Mouse3DController.use.enable3DMouse)
            {
                float offsetScale = PelteTo.Mouse3DController.use.GetMouseWorldScale();

                // In 3D-mouse mode the tip sits on the last mouse ray at the distance to the
                // nearest object point, minus the mouse world scale; e.g. distance 2.0 and scale
                // 0.3 place it 1.7 along the ray.
                Vector3 closestPoint = PelteTo.Utilities.GetClosetsPointOnAllObjects(PelteTo.Mouse3DController.use.GetLastRay().origin);

                float dist = Vector3.Distance(PelteTo.Mouse3DController.use.GetLastRay().origin, closestPoint);

                if(offsetScale != 0f)
                {
                    dist -= offsetScale;
                }
                
                SetTooltip(toolTipString, PelteTo.Mouse3DController.use.GetLastRay().GetPoint(dist));
            }else
            {

                SetTooltip(toolTipString); 
            }

            CheckWidth();
        }
    }

    private void CheckWidth()
    {
        UILabel label = gameObject.GetComponentInChildren<UILabel>();

        // Labels wider than 250 are capped at 250 and switched to ResizeHeight, so long text wraps
        // and the label grows in height.
        if(label.width > 250)
        {
            label.overflowMethod= UILabel.Overflow.ResizeHeight;
            label.width = 250;
        }
    }
}
