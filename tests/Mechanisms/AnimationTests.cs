/*
 * Checks the model animation components: the rigged-model panel, a global play flag, a
 * slider-driven mesh morph, the earthworm's staggered heartbeat and a molecule built from XML. The
 * rigged panel swaps a static dissection mesh for a skin while clips play. The play flag toggles
 * animators and meshes. Each test builds its objects with scene commands, then runs frames or
 * waits before asserting, because the components act on later frames.
 */
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

public class AnimationTests : MechanismTest
{
    const string Frog = "AnatomyRoot/Frog";

    // A rigged model (asset "Frog") with a skinned body, its clips "idle" and "hop", and the two animations the panel offers.
    void RiggedFrog()
    {
        ContentInterface();
        Run("new " + Frog + "/Body",
            "add " + Frog + " AssetName",
            "set " + Frog + " AssetName.assetName Frog",
            "add " + Frog + " Animation",
            "set " + Frog + " Animation.animations idle:1;hop:1",
            "add " + Frog + "/Body SkinnedMeshRenderer");
        // Each clip object carries the display name its toggle shows, the lowercase clip name the
        // Animation plays, a one-second duration and the triggerable flag.
        foreach (string clip in new[] { "Idle", "Hop" })
            Run("new " + Frog + "/Animations/" + clip,
                "add " + Frog + "/Animations/" + clip + " CSModelAnimation",
                "set " + Frog + "/Animations/" + clip + " CSModelAnimation.displayName " + clip,
                "set " + Frog + "/Animations/" + clip + " CSModelAnimation.animationName " + clip.ToLower(),
                "set " + Frog + "/Animations/" + clip + " CSModelAnimation.duration 1",
                "set " + Frog + "/Animations/" + clip + " CSModelAnimation.triggerable true");
        // The manager lists both clip objects in order. That is the order they play in and the
        // order of the panel's toggles.
        Run("add " + Frog + " CSAnimationManager_Rigged",
            "set " + Frog + " CSAnimationManager_Rigged.animations #" + Frog + "/Animations/Idle:CSModelAnimation;#" + Frog + "/Animations/Hop:CSModelAnimation");
        Run("frames 2");
    }

    const string Panel = "UI Root/ContentInterface/AnimationInterface(Clone)";

    /// <summary>
    /// True while the skinned renderer shows, that is while the rig animates in place of the
    /// dissection mesh.
    /// </summary>
    bool Skinned { get { return Get<SkinnedMeshRenderer>(Frog + "/Body").enabled; } }

    [Fact]
    public void PlayingARiggedModelShowsItsSkinRunsItsClipsInTurnAndStoppingShowsTheDissectionMeshes()
    {
        if (Isolated()) return;
        RiggedFrog();
        var toggles = Find(Panel).GetComponentsInChildren<AnimationButton_Rigged>();
        Assert.Equal(new[] { "Idle", "Hop" }, toggles.Select(t => t.labelOff.text));
        Assert.False(Skinned);
        Assert.True(Get<MeshRenderer>(Frog + "/Body").enabled);

        Click(Find(Panel + "/Play"));
        Assert.True(Skinned);
        Assert.False(Get<MeshCollider>(Frog + "/Body").enabled);
        Assert.True(Get<Animation>(Frog).IsPlaying("idle"));
        // 1.2 seconds is past idle's one-second duration, so the manager has moved on to hop and
        // checked hop's toggle.
        Run("wait 1.2");
        Assert.True(Get<Animation>(Frog).IsPlaying("hop"));   // the next clip after the first one's duration
        Assert.True(toggles[1].myToggle.value);

        // Clicking a clip's toggle plays that clip at once.
        Click(toggles[0].gameObject);
        Assert.True(Get<Animation>(Frog).IsPlaying("idle"));

        Click(Find(Panel + "/Pause"));
        Assert.False(Get<Animation>(Frog).isPlaying);
        // After Pause, Play stops the play altogether: the skin hides and the collider comes back
        // for the dissection meshes.
        Click(Find(Panel + "/Play"));
        Assert.False(Skinned);
        Assert.True(Get<MeshCollider>(Frog + "/Body").enabled);
    }

    [Fact]
    public void TheAnimationPanelShowsForItsModelAndASlideStopsThePlay()
    {
        if (Isolated()) return;
        RiggedFrog();
        // ClearScene empties the active list, which hides the panel. Adding a part of the Frog
        // model, as model name and part joined by a tab, shows it again.
        SceneObjectController.use.ClearScene();
        Assert.False(Find(Panel).activeSelf);
        SceneObjectController.use.AddObjectToActiveList("Frog\tBody");
        Assert.True(Find(Panel).activeSelf);

        Click(Find(Panel + "/Play"));
        Assert.True(Skinned);
        // Applying any slide, even one with a blank variable string, stops the play and restores
        // the static meshes.
        NotificationCenter.DefaultCenter().PostNotification(null, "ApplyVariablesFromPresentationSlide", " ");
        Run("frames 1");
        Assert.False(Skinned);
        Assert.False(Get<Animation>(Frog).isPlaying);
    }

    [Fact]
    public void ThePlayFlagSwapsSkinnedAndStaticMeshesAndTheAnimator()
    {
        if (Isolated()) return;
        // Horse gets an Animator and AnimatedRoot, and its Leg a skinned renderer. Three frames
        // let them start with animation on.
        Run("new Horse/Leg",
            "add Horse Animator",
            "add Horse AnimatedRoot",
            "add Horse/Leg SkinnedMeshRenderer",
            "frames 3");
        Assert.True(Get<Animator>("Horse").enabled);
        Assert.True(Get<SkinnedMeshRenderer>("Horse/Leg").enabled);
        Assert.False(Get<MeshRenderer>("Horse/Leg").enabled);

        // Turning the controller's flag off disables the animator and skin and shows the static
        // mesh with its collider. Turning it on reverses this, collider included.
        Run("set _animationController AnimationController.isPlayingAnimations false");
        Assert.False(Get<Animator>("Horse").enabled);
        Assert.False(Get<SkinnedMeshRenderer>("Horse/Leg").enabled);
        Assert.True(Get<MeshRenderer>("Horse/Leg").enabled);
        Assert.True(Get<MeshCollider>("Horse/Leg").enabled);

        Run("set _animationController AnimationController.isPlayingAnimations true");
        Assert.True(Get<Animator>("Horse").enabled);
        Assert.False(Get<MeshCollider>("Horse/Leg").enabled);
    }

    [Fact]
    public void TheMeshMorphHidesTheModelAndBlendsItsMeshesByTheSlider()
    {
        if (Isolated()) return;
        // The nucleus stands for the dissection model the morph replaces. The morph manager reads
        // the mesh targets set below.
        Run("new Cell/Nucleus",
            "add Cell/Nucleus MeshRenderer",
            "add Cell/Nucleus OriginalPosition",
            "add Cell CSAnimationManager_MeshMorph",
            "set Cell CSAnimationManager_MeshMorph.scale 1,1,1");
        // Three one-triangle OBJ files whose third vertex sits at y 1, 2 and 4, so the blended
        // height shows where the slider is.
        foreach (int height in new[] { 1, 2, 4 })
            File.WriteAllText(Path.Combine(dataFolder, height + ".obj"), "v 0 0 0\nv 1 0 0\nv 0 " + height + " 0\nvt 0 0\nvt 1 0\nvt 0 1\nf 1 2 3\n");
        Run("set Cell CSAnimationManager_MeshMorph.meshTargets @" + string.Join(";@", new[] { 1, 2, 4 }.Select(h => Path.Combine(dataFolder, h + ".obj"))));
        Run("add Morph MeshMorphGUI", "frames 2");
        Assert.True(Find("Cell/Nucleus").activeSelf);
        Assert.False(Find("Morph Mesh").activeSelf);

        // The GUI's Enable button shows the morph mesh and hides the model.
        Run("gui Enable", "frames 2");
        Assert.True(Find("Morph Mesh").activeSelf);
        Assert.False(Find("Cell/Nucleus").activeSelf);   // the dissection model gives way to the morph

        // With three targets, 0.25 is halfway from the first (y 1) to the second (y 2), giving
        // 1.5. 0.75 is halfway from the second to the third: 2 + 0.5 × (4 − 2) = 3.
        Run("gui 0 0.25", "frames 2");
        Mesh morph = Find("Morph Mesh").GetComponent<MeshFilter>().mesh;
        Assert.Equal(1.5f, morph.vertices[2].y, 3);   // halfway from the first mesh to the second
        Run("gui 0.25 0.75", "frames 2");
        Assert.Equal(3f, morph.vertices[2].y, 3);

        // Pressing Enable again and waiting six seconds puts the model back and hides the morph.
        Run("gui Enable", "wait 6");
        Assert.False(Find("Morph Mesh").activeSelf);
        Assert.True(Find("Cell/Nucleus").activeSelf);
    }

    [Fact]
    public void TheEarthwormsHeartsPulseOneAfterAnother()
    {
        if (Isolated()) return;
        Run("new Earthworm", "add Earthworm EarthwormHeartbeat");
        // Five hearts, each with scale 2, 2, 3, are wired into the heartbeat's fields. Dividing
        // their x or y by 2 later gives the beat factor.
        for (int i = 1; i <= 5; i++)
            Run("new Earthworm/Heart" + i,
                "set Earthworm/Heart" + i + " Transform.localScale 2,2,3",
                "set Earthworm EarthwormHeartbeat.heart" + i + " #Earthworm/Heart" + i);
        // A straight curve from (0, 0) to (1, 1) lets differences in the hearts' scale read as
        // differences in time along it.
        Get<EarthwormHeartbeat>("Earthworm").heartbeat = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
        Run("frames 13");
        float beat = Find("Earthworm/Heart1").transform.localScale.x / 2f;
        // After 13 frames the first heart is at 0.2. Each next heart is 0.15 further on, so the
        // fifth is 4 × 0.15 = 0.6 ahead, and its z keeps its 3.
        Near(0.2f, beat);
        Near(beat + 0.15f, Find("Earthworm/Heart2").transform.localScale.y / 2f);
        Near(beat + 0.6f, Find("Earthworm/Heart5").transform.localScale.x / 2f);
        Assert.Equal(3f, Find("Earthworm/Heart5").transform.localScale.z);
    }

    /// <summary>
    /// Water: oxygen at the origin with radius 2, and hydrogens one unit along x and along y. They
    /// are joined by a single bond and a double bond.
    /// </summary>
    const string waterXml = @"<?xml version=""1.0""?>
<Molecule><name>Water</name>
<bonds><bonds>
  <Bond><start><x>0</x><y>0</y><z>0</z></start><finish><x>1</x><y>0</y><z>0</z></finish><bondCount>1</bondCount></Bond>
  <Bond><start><x>0</x><y>0</y><z>0</z></start><finish><x>0</x><y>1</y><z>0</z></finish><bondCount>2</bondCount></Bond>
</bonds></bonds>
<atoms><atoms>
  <Atom><name>O1</name><atomicNumber>8</atomicNumber><position><x>0</x><y>0</y><z>0</z></position><radius>2</radius></Atom>
  <Atom><name>H1</name><atomicNumber>1</atomicNumber><position><x>1</x><y>0</y><z>0</z></position><radius>1</radius></Atom>
  <Atom><name>H2</name><atomicNumber>1</atomicNumber><position><x>0</x><y>1</y><z>0</z></position><radius>1</radius></Atom>
</atoms></atoms></Molecule>";

    [Fact]
    public void AMoleculeIsBuiltFromItsXmlWithAtomsAndWigglingBonds()
    {
        if (Isolated()) return;
        string path = Path.Combine(dataFolder, "water.xml");
        File.WriteAllText(path, waterXml);
        foreach (string atom in new[] { "Hydrogen", "Carbon", "Nitrogen", "Oxygen" })
            Run("new " + atom, "prefab " + atom + " " + atom);
        Run("new Bond", "add Bond LineRenderer", "add Bond DrawMolecularBond", "prefab Bond Bond");
        Run("new Water",
            "add Water MakeMolecule",
            "set Water MakeMolecule.moleculeData @" + path,
            "set Water MakeMolecule.atomPrefabs #Hydrogen;#Carbon;#Nitrogen;#Oxygen",
            "set Water MakeMolecule.bondPrefabs #Bond",
            "frames 1");
        // Each drawn bond's bump curve is replaced with one peaking at 0.3 halfway, so the line's
        // wiggle has a known shape. One more frame redraws it.
        foreach (DrawMolecularBond drawn in Find("Water").GetComponentsInChildren<DrawMolecularBond>())
            drawn.bump = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.3f), new Keyframe(1f, 0f));
        Run("frames 1");

        Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), Find("Water/O1").transform.localScale);
        Assert.Equal(new Vector3(0f, 1f, 0f), Find("Water/H2").transform.position);
        // "bond 1" is the second bond, from the oxygen to H2: one unit long and double.
        Transform bond = Find("Water/bond 1").transform;
        Assert.True(Vector3.Distance(Vector3.up, bond.forward) < 0.001f);   // it points from the oxygen to the second hydrogen
        Assert.Equal(1f, bond.GetComponent<DrawMolecularBond>().length);
        Assert.Equal(2, bond.GetComponent<DrawMolecularBond>().bondCount);
        LineRenderer line = bond.GetComponent<LineRenderer>();
        Assert.Equal(51, line.positionCount);
        Assert.InRange(line.bounds.size.z, 0.8f, 1.01f);   // the wiggle runs the bond's length
    }
}
