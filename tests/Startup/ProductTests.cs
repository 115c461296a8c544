using UnityEngine;
using Xunit;

// J9 product identity and brand: the scene's ProductManager names the product and its colour, which
// SetSpriteToProductColor gives the tool bar's title image; the scene's BrandController names the brand that key titles
// show (KeyListTests).
public class ProductTests : StartupScene
{
    [Fact]
    public void TheProductIsNamedAndItsColourTintsTheToolbarTitle()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("wait 3");

        Assert.Contains("Product is ObvoRa", log);
        Assert.Equal(Color.red, Get<UISprite>("AuthorToolbar/TitleImage").color);
    }
}
