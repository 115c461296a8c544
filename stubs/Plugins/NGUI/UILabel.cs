// Stand-in for NGUI's UILabel: a widget holding text, font size and overflow mode.
using UnityEngine;

// The resizing overflow modes size it by a fixed glyph metric (each character fontSize/2 wide, each line fontSize high),
// since no font is rendered.
public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    int mFontSize = 16;
    int mMaxLineCount;
    Overflow mOverflow = Overflow.ShrinkContent;
    bool mResizing;

    public string text
    {
        get { return mText; }
        set
        {
            value = value ?? "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { if (mFontSize != value) { mFontSize = Mathf.Max(value, 1); MarkAsChanged(); } }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); } }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); } }
    }

    float glyphWidth { get { return mFontSize * 0.5f; } }

    public override void MarkAsChanged()
    {
        if (mResizing) return;
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        mResizing = true;
        Vector2 size = MeasureText(mOverflow == Overflow.ResizeHeight ? mWidth : 0);
        if (mOverflow == Overflow.ResizeFreely) SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
        else SetDimensions(mWidth, Mathf.CeilToInt(size.y));
        mResizing = false;
    }

    protected override void OnDimensionsSet() { if (mOverflow == Overflow.ResizeHeight) MarkAsChanged(); }

    // The size the text takes: lines wrap at wrapWidth when it is above zero.
    Vector2 MeasureText(int wrapWidth)
    {
        int perLine = wrapWidth > 0 ? Mathf.Max(1, Mathf.FloorToInt(wrapWidth / glyphWidth)) : int.MaxValue;
        int lines = 0, longest = 0;
        foreach (string line in mText.Split('\n'))
        {
            int n = line.Length;
            lines += n <= perLine ? 1 : (n + perLine - 1) / perLine;
            longest = Mathf.Max(longest, Mathf.Min(n, perLine));
        }
        if (mMaxLineCount > 0) lines = Mathf.Min(lines, mMaxLineCount);
        return new Vector2(longest * glyphWidth, lines * mFontSize);
    }
}
