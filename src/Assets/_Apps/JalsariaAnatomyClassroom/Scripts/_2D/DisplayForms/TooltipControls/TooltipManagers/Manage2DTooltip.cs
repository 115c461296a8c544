/*
 * Animates a screen tooltip in. On Start its label shows the GameObject's name, it scales from
 * half size to full with an elastic iTween, and a coroutine fades its panel in. Die destroys the
 * whole tooltip object.
 */
using UnityEngine;
using System.Collections;

public class Manage2DTooltip : MonoBehaviour
{
    public void Die()
    {
        Destroy(this.gameObject);
    }
    
    public UISprite background;
    public UISprite stroke;
    public UILabel label;
    
    UIPanel myPanel;
    
    iTween.EaseType easeIn = iTween.EaseType.easeOutElastic;

    float inTime = 0.75f;

    void Start()
    {
        label.text = gameObject.name;
        label.MarkAsChanged();
        
        transform.localScale = .5f * Vector3.one;

        myPanel = GetComponent<UIPanel>();

        StartCoroutine(FadePanelIn());
    }

    IEnumerator FadePanelIn()
    {
        float passedTime = 0f;
        // Alpha is measured against half of inTime, so it reaches 1 at 0.375 s while the scale
        // tween runs for 0.75 s.
        float totalTime = .5f * inTime;

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one,  "time", inTime, "easetype", easeIn));

        while(passedTime < inTime)
        {
            myPanel.alpha = passedTime/totalTime;
            yield return null;

            passedTime += Time.deltaTime;
        }

        myPanel.alpha = 1f;
    }
}
