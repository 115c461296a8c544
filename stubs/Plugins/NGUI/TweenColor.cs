// Stand-in for NGUI's TweenColor: tweens the color of the UIWidget on its object, else of its renderer's material.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;
    Renderer mRenderer;
    bool mCached;

    /// <summary>
    /// Only a UIWidget, else a Renderer's material, is looked for here; NGUI's TweenColor also
    /// drives a SpriteRenderer or a Light.
    /// </summary>
    void Cache()
    {
        mCached = true;
        mWidget = GetComponent<UIWidget>();
        if (mWidget == null) mRenderer = GetComponent<Renderer>();
    }

    public Color value
    {
        get
        {
            if (!mCached) Cache();
            if (mWidget != null) return mWidget.color;
            if (mRenderer != null && mRenderer.material != null) return mRenderer.material.color;
            return Color.black;
        }
        set
        {
            if (!mCached) Cache();
            if (mWidget != null) mWidget.color = value;
            else if (mRenderer != null && mRenderer.material != null) mRenderer.material.color = value;
        }
    }

    [System.Obsolete("Use 'value' instead")]
    public Color color
    {
        get { return value; }
        set { this.value = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
