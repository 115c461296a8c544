/*
 * Checks that replacement textures listed in a lookup resource are fetched and swapped into
 * materials that carry a ZenvilinTexture component. It also checks that textures which are
 * unlisted or fail to download stay unchanged. Lookup writes the resource, mapping each source
 * texture name to a replacement file and a subfolder (Diffuse or Normal). Model builds an object
 * whose material names its main and bump textures, and Texture reads them back. The first test
 * streams a bundled model opened through a session file; the second adds the component directly to
 * a scene object and checks the warning logged for the failed fetch.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J219 Zenvilin textures.
public class ZenvilinTests : SessionFileTest
{
    /// <summary>
    /// Encodes a solid-color texture of the given size as PNG bytes, so that a downloaded image can
    /// be told apart from the original by its width and pixel color.
    /// </summary>
    static byte[] Png(int width, int height, Color color)
    {
        var t = new Texture2D(width, height);
        t.SetPixels(Enumerable.Repeat(color, width * height).ToArray());
        return t.EncodeToPNG();
    }

    /// <summary>The lookup (content) of the replacement textures: heart_diff and skin by their diffuse ones, heart_norm by
    /// a normal map.</summary>
    void Lookup()
    {
        // Each entry names a source texture, its replacement file, and the subfolder the
        // replacement is fetched from. The tests expect the download path to end in that folder
        // followed by the replacement name.
        WriteResource("zenvilinTextureLookup.xml", "<ArrayOfZenvilinLookupData>"
            + "<ZenvilinLookupData><textureName>heart_diff.png</textureName><zenvilinTextureName>heart_z.png</zenvilinTextureName><localPath>Diffuse</localPath></ZenvilinLookupData>"
            + "<ZenvilinLookupData><textureName>heart_norm.png</textureName><zenvilinTextureName>heart_zn.png</zenvilinTextureName><localPath>Normal</localPath></ZenvilinLookupData>"
            + "<ZenvilinLookupData><textureName>skin.png</textureName><zenvilinTextureName>skin_z.png</zenvilinTextureName><localPath>Diffuse</localPath></ZenvilinLookupData>"
            + "</ArrayOfZenvilinLookupData>");
    }

    /// <summary>The lookup, and an object whose material uses the named textures.</summary>
    void Model(string main, string bump)
    {
        Lookup();
        Web();
        StartWith("Body");
        // The heart is created under Body after the Player starts. The material set next gives its
        // two slots texture names that the lookup may or may not list.
        Run("new Body/heart", "add Body/heart MeshRenderer");
        var material = new Material(Shader.Find("Standard"));
        material.SetTexture("_MainTex", new Texture2D(4, 4) { name = main });
        material.SetTexture("_BumpMap", new Texture2D(4, 4) { name = bump });
        Find("Body/heart").GetComponent<MeshRenderer>().sharedMaterial = material;
    }

    /// <summary>
    /// Reads the shared material, the one Model assigned, so the test sees what the component left
    /// in each slot of that material.
    /// </summary>
    Texture Texture(string property) { return Find("Body/heart").GetComponent<MeshRenderer>().sharedMaterial.GetTexture(property); }

    [Fact]
    public void AStreamedModelsListedTextureIsDownloadedAndSwappedIn()
    {
        if (Isolated()) return;
        Lookup();
        Manifest("Body", Lod(0, "Body"));
        StartWith("Body");
        // the model's art: its heart drawn with the texture skin.png, swapped for Zenvilin's where the lookup lists it
        string skin = System.IO.Path.Combine(dataFolder, "skin.png");
        System.IO.File.WriteAllBytes(skin, Png(4, 4, Color.white));
        WebFile("media.example/models/body.1.0.csmodel", "Body");
        // The replacement served is 3x2 and red, unlike the 4x4 white original, so the width and
        // pixel assertions prove the swap happened.
        WebFile("media.example/Zenvilin/Diffuse/skin_z.png", Png(3, 2, Color.red));
        // The art object gets skin.png as its main texture and the ZenvilinTexture component, and
        // is then bundled as the model file served above.
        Run("add Art/Body/heart MeshRenderer", "set Art/Body/heart MeshRenderer.material.mainTexture @" + skin,
            "add Art/Body/heart ZenvilinTexture", "bundle Art/Body http://media.example/models/body.1.0.csmodel");

        Open("body.cas", CS4Session("Body"));
        Run("wait 3");

        // The clone's own material instance is read, since that is where the swapped texture is
        // expected.
        Texture2D diffuse = (Texture2D)GameObject.Find("AnatomyRoot/Body(Clone)/heart").GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal(3, diffuse.width);
        Assert.Equal(Color.red, diffuse.GetPixel(0, 0));
        Assert.Contains(Log.use.logItems, i => i.feedback == "http://media.example/Zenvilin/Diffuse/skin_z.png completed!");
        NoExceptions();
    }

    [Fact]
    public void UnlistedAndUndownloadableTexturesStayAsTheyAre()
    {
        if (Isolated()) return;
        // heart_diff is listed but no file is served for its replacement, and liver_norm is not
        // listed at all, so neither slot should change.
        Model("heart_diff", "liver_norm");

        Run("add Body/heart ZenvilinTexture", "wait 1");

        Assert.Equal("heart_diff", Texture("_MainTex").name);
        Assert.Equal("liver_norm", Texture("_BumpMap").name);
        // Exactly one log item falls in the StreamZenvilin category: the failed fetch of
        // heart_diff's replacement, logged as a warning. The unlisted bump texture adds no entry
        // of its own.
        LogItem failed = Log.use.logItems.Single(i => i.category == "StreamZenvilin");
        Assert.StartsWith("http://media.example/Zenvilin/Diffuse/heart_z.png WWW fail: ", failed.feedback);
        Assert.Equal(LogType.Warning, failed.logType);
        NoExceptions();
    }
}
