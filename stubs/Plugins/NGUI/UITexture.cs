// Stand-in for NGUI's UITexture: a widget showing a Texture.
using UnityEngine;

public class UITexture : UIWidget
{
    Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
