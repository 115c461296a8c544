/*
 * Tests swapping textures: a ZenvilinTexture added to an object replaces each material texture
 * named in a lookup with one downloaded from the web host. The lookup gives the replacement's file
 * name and folder. Model must run before the component is added, because it builds the lookup, the
 * scene and a material whose texture names the test chooses. Textures not in the lookup, or whose
 * download fails, keep their names, and a failure is logged as a warning.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J219 Zenvilin textures.
public class ZenvilinTests : AnatomyTest
{
    /// <summary>
    /// Encodes a solid-colour PNG so a replacement can be recognised by its width and pixel colour.
    /// </summary>
    static byte[] Png(int width, int height, Color color)
    {
        var t = new Texture2D(width, height);
        t.SetPixels(Enumerable.Repeat(color, width * height).ToArray());
        return t.EncodeToPNG();
    }

    /// <summary>The lookup (content) of the replacement textures, and an object whose material uses the named textures.</summary>
    void Model(string main, string bump)
    {
        // Maps heart_diff.png to Diffuse/heart_z.png and heart_norm.png to Normal/heart_zn.png.
        // The material's textures carry the names without ".png".
        WriteResource("zenvilinTextureLookup.xml", "<ArrayOfZenvilinLookupData>"
            + "<ZenvilinLookupData><textureName>heart_diff.png</textureName><zenvilinTextureName>heart_z.png</zenvilinTextureName><localPath>Diffuse</localPath></ZenvilinLookupData>"
            + "<ZenvilinLookupData><textureName>heart_norm.png</textureName><zenvilinTextureName>heart_zn.png</zenvilinTextureName><localPath>Normal</localPath></ZenvilinLookupData>"
            + "</ArrayOfZenvilinLookupData>");
        Web();
        Scene();
        Run("new Body/heart", "add Body/heart MeshRenderer");
        var material = new Material(Shader.Find("Standard"));
        // The texture names set here are what get matched against the lookup.
        material.SetTexture("_MainTex", new Texture2D(4, 4) { name = main });
        material.SetTexture("_BumpMap", new Texture2D(4, 4) { name = bump });
        Find("Body/heart").GetComponent<MeshRenderer>().sharedMaterial = material;
    }

    Texture Texture(string property) { return Find("Body/heart").GetComponent<MeshRenderer>().sharedMaterial.GetTexture(property); }

    [Fact]
    public void ListedTexturesAreDownloadedAndSwappedIn()
    {
        if (Isolated()) return;
        Model("heart_diff", "heart_norm");
        // Files are served under Zenvilin/ followed by the lookup's localPath.
        WebFile("media.example/Zenvilin/Diffuse/heart_z.png", Png(3, 2, Color.red));
        WebFile("media.example/Zenvilin/Normal/heart_zn.png", Png(5, 1, new Color(0.2f, 0.6f, 0f, 1f)));

        // Adding the component starts the swap, and the one-second wait lets the downloads finish.
        Run("add Body/heart ZenvilinTexture", "wait 1");

        Texture2D diffuse = (Texture2D)Texture("_MainTex");
        Assert.Equal(3, diffuse.width);
        Assert.Equal(Color.red, diffuse.GetPixel(0, 0));
        Texture2D normal = (Texture2D)Texture("_BumpMap");
        Assert.Equal(5, normal.width);
        // The normal map comes back with the source's green (0.6) in its red and blue and the
        // source's red (0.2) in its alpha.
        Color n = normal.GetPixel(0, 0);
        Assert.Equal(0.6f, n.r, 2);
        Assert.Equal(0.6f, n.b, 2);
        Assert.Equal(0.2f, n.a, 2);
        Assert.Contains(Log.use.logItems, i => i.feedback == "http://media.example/Zenvilin/Diffuse/heart_z.png completed!");
        NoExceptions();
    }

    [Fact]
    public void UnlistedAndUndownloadableTexturesStayAsTheyAre()
    {
        if (Isolated()) return;
        // liver_norm is not in the lookup. heart_diff is listed, but nothing is served for it, so
        // its download fails.
        Model("heart_diff", "liver_norm");

        Run("add Body/heart ZenvilinTexture", "wait 1");

        Assert.Equal("heart_diff", Texture("_MainTex").name);
        Assert.Equal("liver_norm", Texture("_BumpMap").name);
        // Single shows that only the listed texture was attempted, and that its failure was logged
        // once.
        LogItem failed = Log.use.logItems.Single(i => i.category == "StreamZenvilin");
        Assert.StartsWith("http://media.example/Zenvilin/Diffuse/heart_z.png WWW fail: ", failed.feedback);
        Assert.Equal(LogType.Warning, failed.logType);
        NoExceptions();
    }
}
