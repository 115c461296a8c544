/*
 * Shows the hovered object's Label text as a tooltip floating on the zSpace stylus ray. Listening
 * is two-stage: Awake subscribes to "MoveToggled", whose boolean data adds or removes the
 * "TooltipOnAnatomy" subscription, and OnToggle separately gates display through allowTooltip. At
 * most one tooltip, held in mToolTip, exists at a time, because each notification destroys the old
 * one before making another.
 */
using UnityEngine;

using ImageEffects;

public class AnatomyTooltop_3d : MonoBehaviour 
{
    public GameObject tooltip;
    public Transform displayRoot;
    public float setback;
    
    private GameObject mToolTip;
    private bool allowTooltip = true;

    void OnToggle(bool isToggled)
    {
        allowTooltip = isToggled;
    }

    void Awake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this,"MoveToggled");
    }
    
    private void TooltipOnAnatomy(Notification notification)
    {
        if(!allowTooltip || !PelteTo.LabelController.Instance.allowLabels)
        {
            if(mToolTip != null) { Destroy(mToolTip); }
            
            return;
        }

        GameObject sender = notification.sender.gameObject;
        bool isHover = (bool)notification.data;

        // The old tip is destroyed on every notification, so hover-off only removes it.
        if(mToolTip != null) { Destroy(mToolTip); }

        if (isHover)
        {
            PelteTo.Label tooltipScript = sender.GetComponent<PelteTo.Label>();
            if(tooltipScript == null) { return; }

            string toolTipString = tooltipScript.label;
            
            mToolTip = Instantiate(tooltip) as GameObject;
            mToolTip.transform.parent = (transform);
            
            Vector3 pos = Vector3.zero;
            
            float distanceToObject = DistToObj();
            float distanceToScreen = DistToScreen();

            // The tip goes on whichever comes first along the stylus ray: just short of the hit
            // object by setback, or on the display plane; e.g. object 0.4, screen 0.6 and setback
            // 0.05 give a point 0.35 along the ray.
            if(distanceToObject < distanceToScreen)
            {
                pos = zSpaceStylus.use.stylusRay.GetPoint( distanceToObject - setback);
            }
            else
            {
                pos = zSpaceStylus.use.stylusRay.GetPoint( distanceToScreen);
            }

            mToolTip.transform.position = pos;
            
            mToolTip.transform.rotation = zSpaceStylus.use.transform.rotation;
            mToolTip.transform.localScale = Vector3.one;
            // Assigning parent keeps the world pose, so the tip stays where it was placed but from
            // now on moves with the stylus.
            mToolTip.transform.parent = (zSpaceStylus.use.transform);
            mToolTip.SendMessage("SetString", toolTipString, SendMessageOptions.DontRequireReceiver);
        }
    }

    private float DistToScreen()
    {
        Plane screenPlane = new Plane(displayRoot.forward, displayRoot.position);

        float dist = 0f;
        // The bool result of Raycast is not checked; dist is used as Raycast set it, which is 0
        // for a ray parallel to the plane.
        screenPlane.Raycast(zSpaceStylus.use.stylusRay, out dist);

        return dist;
    }

    private float DistToObj()
    {
        // Measured from the stylus transform position to the last hit point, not from the ray
        // origin.
        float dist = Vector3.Distance(zSpaceStylus.use.lastHit.point, zSpaceStylus.use.transform.position);
        return dist;
    }

    /// <summary>
    /// Posting true subscribes to hover notifications and false unsubscribes, so tooltips only
    /// appear while this toggle is on.
    /// </summary>
    private void MoveToggled(Notification n)
    {
        bool isChecked = (bool)n.data;

        if(isChecked == true)
        {
            NotificationCenter.DefaultCenter().AddObserver(this,"TooltipOnAnatomy");
        }else
        {
            NotificationCenter.DefaultCenter().RemoveObserver(this,"TooltipOnAnatomy");
        }
    }
    
}
