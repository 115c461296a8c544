/*
 * Receives tooltip text through SetString, writes it to the child UILabel, and fades the panel in
 * over half a second.
 */
using UnityEngine;
using System.Collections;

public class Manage3DTooltip : MonoBehaviour 
{
	void SetString(string str)
    {
		UILabel label = GetComponentInChildren<UILabel>();
        label.text = str;
		label.MarkAsChanged();
        // RequireReceiver makes Unity log an error if nothing in this hierarchy handles
        // UpdateLabel; the broadcast repeats on every fade frame.
        BroadcastMessage("UpdateLabel", SendMessageOptions.RequireReceiver);

        StartCoroutine(FadeIn());
	}

    IEnumerator FadeIn()
    {
        UIPanel myPanel = GetComponent<UIPanel>();

        float passedTime = 0f;
        float duration = 0.5f;

        while(passedTime < duration)
        {
            // Alpha rises linearly, e.g. 0.25 s gives 0.5; a missing UIPanel just skips the fade.
            float percent = passedTime/duration;

            if(myPanel != null)
            {
                myPanel.alpha = percent;
            }

            yield return null;
            passedTime += Time.deltaTime;

            BroadcastMessage("UpdateLabel", SendMessageOptions.RequireReceiver);
        }

        if(myPanel != null)
        {
            myPanel.alpha = 1f;
        }
    }
}
