// Stand-in for NGUI's UIProgressBar: a 0..1 value shown as its foreground sprite's fill, with onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (Mathf.Abs(mValue - v) < 0.0001f) return;
            mValue = v;
            // Only a UISprite foreground is updated here, through its fill amount; NGUI also
            // adjusts other kinds of foreground widget.
            UISprite fill = foregroundWidget as UISprite;
            if (fill != null) fill.fillAmount = v;
            UIProgressBar prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}
