using PelteTo;
using UnityEngine;
using Xunit;

// J195: StylusCustomInput turns the stylus ray and buttons into NGUI hover, press and click (touches 10-13).
public class StylusInputTests : StereoTest
{
    /// <summary>zSpace with the focus menu hidden, and an NGUI button on the given layer where the stylus points.</summary>
    void ButtonUnderTheStylus(string layer)
    {
        ZSpaceOn();
        ZSpacePlatformMenuHidden();
        Vector3 p = zSpaceStylus.use.stylusRay.GetPoint(5f);
        NGUIButton("GUI/Button", p);
        Find("GUI/Button").layer = LayerMask.NameToLayer(layer);
    }

    void Buttons(string states) { Run("set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusButtons " + states, "frames 3"); }

    [Fact]
    public void TheStylusHoversPressesAndClicksAnNGUIButton()
    {
        if (Isolated()) return;
        ButtonUnderTheStylus("GUI");
        Run("frames 3");
        UISprite sprite = Get<UISprite>("GUI/Button");
        Assert.Equal("btn_hover", sprite.spriteName);

        Buttons("true;false;false");
        Assert.Equal("btn_down", sprite.spriteName);
        Assert.False(Get<UIToggle>("GUI/Button").value);

        Buttons("false;false;false");
        Assert.True(Get<UIToggle>("GUI/Button").value);
        Assert.Same(Find("GUI/Button"), UICamera.selectedObject);
    }

    [Fact]
    public void OffTheGUILayerEveryButtonAndTheTapClickThroughTheCamera()
    {
        if (Isolated()) return;
        ButtonUnderTheStylus("Default");
        Run("frames 3");
        Assert.True(CAButtonType.IsButtonType(CAButtonType.ButtonType.secondary, 11));
        Assert.True(CAButtonType.IsPrimary(13));

        // the side button presses and releases as touch 11
        Buttons("false;true;false");
        Assert.Equal("btn_down", Get<UISprite>("GUI/Button").spriteName);
        Buttons("false;false;false");
        Assert.True(Get<UIToggle>("GUI/Button").value);

        // a tap on the display surface is the fourth touch, 13
        Run("set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusTapPressed true", "frames 3",
            "set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusTapPressed false", "frames 3");
        Assert.False(Get<UIToggle>("GUI/Button").value);

        // pointing away hovers nothing
        Core.stylusPose = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 90f, 0f), Vector3.one);
        Run("frames 3");
        Assert.Equal("btn", Get<UISprite>("GUI/Button").spriteName);
    }
}
