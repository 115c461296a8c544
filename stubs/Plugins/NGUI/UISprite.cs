// Stand-in for NGUI's UISprite: a widget naming its atlas sprite, with fill amount and fill direction.
using UnityEngine;

public class UISprite : UIWidget
{
    string mSpriteName = "";
    float mFillAmount = 1f;
    bool mInvert;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public bool invert
    {
        get { return mInvert; }
        set { mInvert = value; }
    }

    // With no atlas the sprite has no pixel size; the widget keeps whole, even dimensions.
    public void MakePixelPerfect()
    {
        SetDimensions(mWidth + (mWidth & 1), mHeight + (mHeight & 1));
    }
}
