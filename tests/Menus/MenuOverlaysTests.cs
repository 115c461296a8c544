using UnityEngine;
using Xunit;

// J188 the focus menu's subtitle, J190 the (deprecated) fullscreen dim: nothing in src posts their notifications, so
// the tests post them as their missing senders would.
public class MenuOverlaysTests : SettingsTest
{
    [Fact]
    public void TheSubtitleShowsTheTextPostedToIt()
    {
        if (Isolated()) return;
        Started();
        Post("SetMenuSubtitle", "Open Session");
        Assert.Equal("Open Session", Get<UILabel>("UI Root/FocusMenu/Subtitle").text);
    }

    [Fact]
    public void TheDimFadesInBlocksInputAndFadesOut()
    {
        if (Isolated()) return;
        Started();
        const string D = "UI Root/Dim";
        Add(D, "UISprite");
        Add(D, "BoxCollider");
        Add(D, "TweenAlpha", "duration=0.5");
        Add(D, "FullscreenFade");
        Run("frames 1");
        Assert.False(Get<FullscreenFade>(D).enabled);

        Post("ShowFullscreenFade");
        Run("wait 1");
        Assert.Equal(0.9f, Get<UISprite>(D).alpha, 3);
        Assert.True(Get<BoxCollider>(D).enabled);

        Post("HideFullscreenFade");
        Run("wait 1", "send \"" + D + "\" AlphaTweenFinished");   // the tween's On Finished, as the scene sets it
        Assert.Equal(0f, Get<UISprite>(D).alpha, 3);
        Assert.False(Get<BoxCollider>(D).enabled);
        Assert.False(Get<FullscreenFade>(D).enabled);
    }
}
