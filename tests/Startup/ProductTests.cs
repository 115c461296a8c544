using PelteTo;
using UnityEngine;
using Xunit;

// J9 product identity and brand: the scene's ProductManager names the product and its colour, which
// SetSpriteToProductColor gives its sprite; the scene's BrandController names the brand that key titles show.
public class ProductTests : StartupScene
{
    [Fact]
    public void TheProductColourTintsSpritesAndTheBrandNamesTheKeys()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("set Settings ProductManager.uiColor 0,0.5,1",
            "new Brand", "add Brand BrandController", "set Brand BrandController.BrandName \"Zenvilin Anatomy\"",
            "new \"UI Root/Header\"", "add \"UI Root/Header\" UISprite", "add \"UI Root/Header\" SetSpriteToProductColor",
            "frames 2");

        Assert.Contains("Product is ObvoRa", log);
        Assert.Equal(new Color(0, 0.5f, 1), Get<UISprite>("UI Root/Header").color);

        // a key row of the key list, titled by the licence service
        Run("set Prefabs/GeneralUserKey GeneralUserKey.myTitle \"ObvoRa 3D Pro\"");
        Assert.Equal("Zenvilin Anatomy Pro", Get<UILabel>("Prefabs/GeneralUserKey/Title").text);
    }
}
