// The CA scene the annotation tests share (notes, callouts, landmarks, labels, tags, tooltips): editor mode, with the
// scene's note, callout and landmark controllers and prefabs, its focus camera and author tool bar, over the model
// "Head" a user builds (Skull, a 2x2x2 box at the origin, and Jaw beside it when asked for).
using UnityEngine;

public abstract class AnnotationScene : SceneTest
{
    protected const string Skull = "AnatomyRoot/Head/Skull", Jaw = "AnatomyRoot/Head/Jaw";
    protected const string SkullID = "Head\tSkull", JawID = "Head\tJaw";

    /// <summary>The CA scene in editor mode with Skull ("Skull bone") at the origin and, if asked, Jaw ("Mandible") at
    /// x = 4, awake and settled: the presenter has made its starting slide and started over on it, and the author tool
    /// bar has set itself up (Pan).</summary>
    protected void Scene(bool jaw = false)
    {
        CAScene();
        Bone("Skull", 0f, "Head", "Skull bone", size: 2f);
        if (jaw) Bone("Jaw", 4f, "Head", "Mandible");
        Run("wait 2");
    }

    /// <summary>The 2-D tooltip layer under the NGUI root (anatomy and landmark tooltips) with its tooltip prefab.</summary>
    protected void Tooltips2D()
    {
        Run("new Prefabs/Tip/Label",
            "add Prefabs/Tip UIPanel",
            "add Prefabs/Tip ManageSimpleTooltip",
            "add Prefabs/Tip/Label UILabel",
            "prefab Prefabs/Tip Tip2D",
            "new \"UI Root/Tooltips\"",
            "add \"UI Root/Tooltips\" AnatomyTooltip_2d",
            "set \"UI Root/Tooltips\" AnatomyTooltip_2d.tooltip #Prefabs/Tip",
            "add \"UI Root/Tooltips\" LandmarkTooltip_2d",
            "set \"UI Root/Tooltips\" LandmarkTooltip_2d.tooltip #Prefabs/Tip",
            "frames 2");
    }

    /// <summary>The stylus (no device here: it stays where it is put), 5 units in front of the origin.</summary>
    protected void Stylus()
    {
        Run("new Stylus",
            "add Stylus zSpaceStylus",
            "set Stylus zSpaceStylus.enabled false",
            "set Stylus Transform.position 0,0,-5");
    }

    /// <summary>The stylus and the 3-D tooltips shown along its ray, set back from the object or on the scene's display
    /// plane.</summary>
    protected void Tooltips3D()
    {
        Stylus();
        Run("new Prefabs/Tip3D/Label",
            "add Prefabs/Tip3D UIPanel",
            "add Prefabs/Tip3D Manage3DTooltip",
            "add Prefabs/Tip3D/Label UILabel",
            "prefab Prefabs/Tip3D Tip3D",
            "new Tooltips3D",
            "add Tooltips3D AnatomyTooltop_3d",
            "set Tooltips3D AnatomyTooltop_3d.tooltip #Prefabs/Tip3D",
            "set Tooltips3D AnatomyTooltop_3d.displayRoot #DisplayPlane",
            "set Tooltips3D AnatomyTooltop_3d.setback 0.5",
            "add Tooltips3D LandmarkTooltip_3d",
            "set Tooltips3D LandmarkTooltip_3d.tooltip #Prefabs/Tip3D",
            "set Tooltips3D LandmarkTooltip_3d.displayRoot #DisplayPlane",
            "set Tooltips3D LandmarkTooltip_3d.setback 0.5",
            "frames 1");
    }
}
