/*
 * Checks that an OutlineHighlight child named after its object plus "_high" is shown only while
 * that object is selected. When shown, it is drawn in the component's selectedColor and sits at
 * the object's position. Selecting another object, or clearing the selection, hides it again.
 */
using ObvoRa;
using UnityEngine;
using Xunit;

public class OutlineHighlightTests : AnatomyScene
{
    /// <summary>
    /// Adds the mesh filter and OutlineHighlight with an orange selectedColor of (1,0.5,0), then
    /// gives the component an outline material.
    /// </summary>
    void Outlined(string path)
    {
        Run("add " + path + " MeshFilter",
            "add " + path + " OutlineHighlight",
            "set " + path + " OutlineHighlight.selectedColor 1,0.5,0");
        // the outline material the prefab carries
        Get<OutlineHighlight>(path).outlineMaterial = new Material(Shader.Find("Outlined/Silhouette Only"));
    }

    [Fact]
    public void TheOutlineShowsWhileItsObjectIsSelected()
    {
        if (Isolated()) return;
        Scene();
        Outlined(Bone1);
        Outlined(Bone2);
        Run("frames 40");
        Tool("Orbit");
        // The outline child exists under the bone but stays hidden while nothing is selected.
        GameObject outline = Find("AnatomyRoot/Skull/Bone1/Bone1_high");
        Assert.False(outline.activeSelf);

        Click(OnScreen(Bone1));
        Assert.True(outline.activeSelf);
        // The selectedColor is written into the material's "_OutlineColor".
        Assert.Equal(new Color(1f, 0.5f, 0f), outline.GetComponent<Renderer>().sharedMaterial.GetColor("_OutlineColor"));
        Assert.Equal(Find(Bone1).transform.position, outline.transform.position);
        Assert.False(Find("AnatomyRoot/Skull/Bone2/Bone2_high").activeSelf);

        Click(OnScreen(Bone2));
        // Selecting Bone2 moves the shown outline over to it, and clearing the selection hides
        // that outline too.
        Assert.False(outline.activeSelf);
        Assert.True(Find("AnatomyRoot/Skull/Bone2/Bone2_high").activeSelf);

        CASelection.use.Clear();
        Assert.False(Find("AnatomyRoot/Skull/Bone2/Bone2_high").activeSelf);
    }
}
