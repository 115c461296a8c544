/*
 * Shows a localized text tooltip as a child of this object on OnTooltip(true) and removes all of
 * them on OnTooltip(false). Each show adds a new ManageSimpleTooltip copy to myTooltips, so
 * repeated shows stack until hidden.
 */
using UnityEngine;
using System.Collections.Generic;

using I2.Loc;

public class SimpleTooltip : MonoBehaviour 
{
	public string displayString;
    public Vector3 offset;
    public UIWidget.Pivot pivot;

    public ManageSimpleTooltip simpleTooltip;

    private List<GameObject> myTooltips = new List<GameObject>();

    public virtual void OnTooltip(bool show)
    {
        if(show)
        {
            GameObject tooltip = NGUITools.AddChild(gameObject, simpleTooltip.gameObject );

            // Iterating a Transform visits only direct children, so deeper descendants keep the
            // prefab's layer.
            foreach(Transform child in tooltip.transform)
            {
                child.gameObject.layer = gameObject.layer;
            }

            // Position is reset to the parent's origin, then moved by offset.
            tooltip.transform.localPosition = new Vector3(0f, 0f, 0f);
            tooltip.transform.localPosition += offset;

            ManageSimpleTooltip sTip = tooltip.GetComponent<ManageSimpleTooltip>();
            sTip.pivot = pivot;
            
			// displayString is a localization term; the translated text is what the tip shows.
			string localizedString = ScriptLocalization_CS.Get(displayString);

			tooltip.gameObject.SendMessage("SetString", localizedString, SendMessageOptions.DontRequireReceiver);
                        
            myTooltips.Add(tooltip);
        }
        else
        {
            DestroyAllTooltips();
        }
    }

    private void DestroyAllTooltips()
    {
        // Removes from the front until the list is empty, destroying each tip.
        while(myTooltips.Count > 0)
        {
            GameObject tip = myTooltips[0];
            myTooltips.Remove(tip);
            Destroy(tip);
        }
    }
}
