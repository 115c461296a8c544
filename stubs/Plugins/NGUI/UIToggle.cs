// Stand-in for NGUI's UIToggle: a checkbox, or a radio button within a group, with onChange.
using System.Collections.Generic;
using UnityEngine;

// A click flips it; turning one of a group on turns the others off. onChange runs with UIToggle.current set.
public class UIToggle : MonoBehaviour
{
    static readonly BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable()
    {
        for (int i = list.size - 1; i >= 0; i--)
            if (list[i] == null) list.RemoveAt(i);
        if (!list.Contains(this)) list.Add(this);
    }

    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    void OnClick()
    {
        if (!enabled || UICamera.currentTouchID == -2) return;
        Collider col = GetComponent<Collider>();
        if (col != null && !col.enabled) return;
        value = !value;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false);
        }
        mIsActive = state;
        // The active sprite's alpha changes at once here; NGUI fades it with a short alpha tween
        // unless instantTween is set.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        UIToggle prev = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = prev; }
    }
}
