// Stand-in for NGUI's UIButtonColor: tints the tweenTarget's widget for the normal, hover, pressed and disabled states.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected Color mDefaultColor = Color.white;
    protected bool mInitDone;
    protected UIWidget mWidget;
    protected State mState = State.Normal;

    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            if (mState == State.Normal) UpdateColor(true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        // Only a UIWidget is tinted here; NGUI's UIButtonColor also tints a renderer's material or
        // a Light when the target has no widget.
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void OnEnable()
    {
        if (!mInitDone) OnInit();
        SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, true);
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && tweenTarget != null) SetState(State.Normal, true);
    }

    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        if (isPressed) SetState(State.Pressed, false);
        else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state && !instant) return;
        mState = state;
        UpdateColor(instant);
    }

    protected Color StateColor(State s)
    {
        switch (s)
        {
            case State.Hover: return hover;
            case State.Pressed: return pressed;
            case State.Disabled: return disabledColor;
            default: return mDefaultColor;
        }
    }

    public void UpdateColor(bool instant)
    {
        if (tweenTarget == null) return;
        Color c = StateColor(mState);
        // When instant and no TweenColor exists yet, the colour goes straight onto the widget
        // here; NGUI always goes through TweenColor.Begin, adding that component.
        if (instant && mWidget != null && tweenTarget.GetComponent<TweenColor>() == null)
        {
            mWidget.color = c;
            return;
        }
        TweenColor tc = TweenColor.Begin(tweenTarget, duration, c);
        if (instant && tc != null)
        {
            tc.value = c;
            tc.enabled = false;
        }
    }
}
