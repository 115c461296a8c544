using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J79 Assembly mode: each part of an assembly slide has a target (a ghost at its home); a part peeled off and dropped on
// its own target sticks home and counts, dropped on another part's target it costs a star and goes back. Outside
// assembly slides, the stick-target ghosts show where a peeled part belongs.
public class AssemblyTests : PresenterScene
{
    /// <summary>The model's meshes, a unit cube from an .obj file for both anatomy objects, for the scene's Zoom tool that
    /// peels objects off and its stick targets.</summary>
    void Meshes()
    {
        string box = Path.Combine(dataFolder, "box.obj");
        File.WriteAllText(box, "v -.5 -.5 -.5\nv -.5 -.5 .5\nv -.5 .5 -.5\nv -.5 .5 .5\nv .5 -.5 -.5\nv .5 -.5 .5\nv .5 .5 -.5\nv .5 .5 .5\n"
            + "f 1 2 4 3\nf 5 7 8 6\nf 1 5 6 2\nf 3 4 8 7\nf 1 3 7 5\nf 2 6 8 4\n");
        foreach (string bone in new[] { "Bone1", "Bone2" })
            Run("add AnatomyRoot/Skull/" + bone + " MeshFilter", "set AnatomyRoot/Skull/" + bone + " MeshFilter.sharedMesh @" + box);
    }

    /// <summary>Presses on an object with the Zoom tool, drags up by 40 pixels and lets go there.</summary>
    void Peel(string id, Vector3 releaseAt)
    {
        Vector3 from = OnScreen(Anatomy(id).transform.position);
        Run("mouse " + F(from.x) + " " + F(from.y) + " 0 down",
            "mouse " + F(from.x) + " " + F(from.y + 20),
            "mouse " + F(releaseAt.x) + " " + F(releaseAt.y),
            "mouse " + F(releaseAt.x) + " " + F(releaseAt.y) + " 0 up",
            "frames 8");
    }

    static PresenterSlideData_v1 AssemblySlide()
    {
        var data = SessionSlide(0, "Put it together", PresenterSlide.Mode.assembly);
        data.slideState.positionAndOrientations.Add(new PositionAndOrientationData(Bone1, new Vector3(-1f, 0f, -3f), Quaternion.identity));
        data.slideState.positionAndOrientations.Add(new PositionAndOrientationData(Bone2, new Vector3(1f, 0f, -3f), Quaternion.identity));
        foreach (string id in new[] { Bone1, Bone2 })
        {
            var part = new AssemblyModeData.AssemblyDetails();
            part.myIds.Add(id);
            data.assemblyModeData.details.Add(part);
        }
        return data;
    }

    [Fact]
    public void APartDroppedOnItsTargetSticksHomeOnAnotherTargetGoesBackAndAllPlacedCompletes()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Meshes();
        Load();
        Post("SetSlideList", new List<PresenterSlideData_v1> { AssemblySlide(), SessionSlide(1) });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        PresenterSlide_ScoreKeeper score = slides[0].GetComponent<PresenterSlide_ScoreKeeper>();
        Tool("Zoom");   // before the parts come forward over the tool bar
        Click("UI Root/StartOver");
        Run("wait 2.5");
        Assert.Equal(new Vector3(-1f, 0f, -3f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(new[] { "Bone1[TARGET]", "Bone2[TARGET]" }, Find("AnatomyRoot/Skull").transform.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("[TARGET]")).OrderBy(n => n));

        // Bone1 dropped where Bone2 belongs: wrong, it goes back
        Peel(Bone1, OnScreen(new Vector3(1f, 0.3f, 0f)));
        Assert.Equal(2, score.stars);
        Run("wait 1");
        Assert.Equal(new Vector3(-1f, 0f, -3f), Anatomy(Bone1).transform.localPosition);

        // each dropped where it belongs: it sticks home
        Peel(Bone1, OnScreen(new Vector3(-1f, 0.3f, 0f)));
        Assert.Equal(50f, score.score);
        Assert.False(score.completed);
        Run("wait 1.5");
        Assert.True(Vector3.Distance(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition) < 0.001f);
        Assert.Equal(new[] { "Bone2[TARGET]" }, Find("AnatomyRoot/Skull").transform.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("[TARGET]")));
        Peel(Bone2, OnScreen(new Vector3(1f, 0.3f, 0f)));
        Assert.True(score.completed);
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 1");
        Assert.Empty(Find("AnatomyRoot/Skull").transform.Cast<Transform>().Where(t => t.name.EndsWith("[TARGET]")));
        NoExceptions();
    }

    [Fact]
    public void OutsideAssemblyAPeeledPartShowsItsHomeGhostAndDroppedThereSticksHome()
    {
        if (Isolated()) return;
        Scene();
        Meshes();
        Load();
        Tool("Zoom");
        Vector3 home = OnScreen(Anatomy(Bone1).transform.position);
        MeshRenderer ghost = null;

        // pressed at home, pulled away (the ghost shows, in its normal colour), brought back over home (highlighted)
        Run("mouse " + F(home.x) + " " + F(home.y) + " 0 down", "mouse " + F(home.x) + " " + F(home.y + 300), "frames 3");
        ghost = Find("AnatomyRoot/Skull/Bone1[GHOST]").GetComponent<MeshRenderer>();
        Assert.True(ghost.enabled);
        Assert.Equal(new Color(0, 0, 1, 0.3f), ghost.sharedMaterial.color);
        Run("mouse " + F(home.x) + " " + F(home.y + 20), "frames 2");
        Assert.Equal(new Color(0, 1, 0, 0.5f), ghost.sharedMaterial.color);
        Assert.True(Anatomy(Bone1).transform.localPosition.z > 0.1f, "pulled along the line of sight");
        Run("mouse " + F(home.x) + " " + F(home.y + 20) + " 0 up", "frames 2");
        Run("wait 1");
        Assert.True(Vector3.Distance(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition) < 0.001f);
        Assert.True(GameObject.Find("Bone1[GHOST]") == null);

        // dropped away from home, it stays where it was put
        Run("mouse " + F(home.x) + " " + F(home.y) + " 0 down", "mouse " + F(home.x) + " " + F(home.y + 300),
            "mouse " + F(home.x) + " " + F(home.y + 300) + " 0 up", "frames 3", "wait 1");
        Assert.True(Anatomy(Bone1).transform.localPosition.z > 0.5f, "left away, at " + Anatomy(Bone1).transform.localPosition);
        NoExceptions();
    }
}
