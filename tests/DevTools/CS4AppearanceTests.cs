using System.Collections;
using UnityEngine;
using Xunit;

// TaltaLor.Appearance, the CyberScience-4 object appearance: no code of the program uses it any more (only an unused
// field of CSObjectState), so it is driven here as a component of a model object.
public class CS4AppearanceTests : PlayerTest
{
    [Fact]
    public void AnObjectFadesHighlightsAndHides()
    {
        if (Isolated()) return;
        var bone = new GameObject("Femur");
        bone.AddComponent<MeshFilter>();
        bone.AddComponent<BoxCollider>();
        bone.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { color = new Color(0.9f, 0.8f, 0.7f) };
        var look = bone.AddComponent<TaltaLor.Appearance>();
        Run("frames 1");
        Renderer renderer = bone.GetComponent<Renderer>();

        look.opacity = 0.25f;
        Run("frames 30");
        Assert.Equal("Transparent/Diffuse", renderer.sharedMaterial.shader.name);
        Assert.Equal(0.25f, renderer.sharedMaterial.color.a);

        look.HighlightForSelection();
        Assert.Equal("VertexLit", renderer.sharedMaterial.shader.name);
        look.RestoreApperance();
        Assert.Equal("Transparent/Diffuse", renderer.sharedMaterial.shader.name);

        look.opacity = 0.3f;   // a small change is applied at once
        Assert.Equal(0.3f, renderer.sharedMaterial.color.a);
        look.opacity = 1f;
        Run("frames 30");
        Assert.Equal("Diffuse", renderer.sharedMaterial.shader.name);

        look.StartCoroutine(look.FadeToHidden());
        Run("frames 30");
        Assert.False(bone.activeSelf);
    }
}
