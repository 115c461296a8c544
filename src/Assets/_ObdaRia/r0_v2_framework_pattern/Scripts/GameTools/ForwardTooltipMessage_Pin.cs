using UnityEngine;

/// <summary>
/// This class sends a message UP to the parent, containing the name of the parent object.
/// The idea is that the tooltip we are interesting in displaying on this game object should
/// probably be attached to a parent object, such as the parent of a landmark.  In this case,
/// we want the tooltip to appear for the landmark, but we need the listeners to know exactly
/// which landmark is the correct one.
/// </summary>
public class ForwardTooltipMessage_Pin : MonoBehaviour 
{
    private GameObject root;

    void Start()
    {
        root = this.transform.parent.gameObject;
    }

    void OnTooltip(bool isTooltip)
    {
        if(isTooltip)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "ShowTooltip", root.name);
        }else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "HideTooltip");
        }
    }
}
