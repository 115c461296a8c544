/*
 * Holds the text for a SimpleTooltip: SetString fills the child UILabel, and Start fades the panel
 * from transparent to opaque over 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class ManageSimpleTooltip : MonoBehaviour 
{
    public UIWidget.Pivot pivot  {get;set;}

	void SetString(string str)
    {
		UILabel label  = GetComponentInChildren<UILabel>();
        label.text = str;
		label.MarkAsChanged();
	}

    void Start()
    {
        // SimpleTooltip sends SetString right after spawning, before Start runs, so the text is in
        // place when the fade begins.
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        UIPanel myPanel = GetComponent<UIPanel>();

        float passedTime = 0f;
        float duration = 0.2f;

        while(passedTime < duration)
        {
            float percent = passedTime/duration;

            if(myPanel != null)
            {
                myPanel.alpha = percent;
            }
			
            yield return null;
            passedTime += Time.deltaTime;
        }

        if(myPanel != null)
        {
            // Pins full opacity, since the last loop frame can end with alpha below 1.
            myPanel.alpha = 1f;
        }
    }
}
