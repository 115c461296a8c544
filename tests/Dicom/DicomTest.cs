// The DICOM viewer jobs run in the CA scene the launch loads (its focus camera, lesson-control panel, DICOM widget and
// slice-plane prefabs and Dicom_Initialize), with the presenter's focused starting slide. The DICOM sets (slices and
// .cdm meta) are input: each test writes its own under PathManager's common data folder before the program starts.
using System;
using System.IO;
using System.Linq;
using MelreVan;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public abstract class DicomTest : SceneTest
{
    protected const string W = "UI Root/ContentInterface/DicomWidget(Clone)/Window";
    protected const int Size = 64;

    protected static readonly (uint, string, string)[] Tags =
    {
        (0x00080020, "DA", "20150615"), (0x00080060, "CS", "CT"), (0x00080080, "LO", "General Hospital"),
        (0x00080090, "PN", "House^Greg"), (0x00100010, "PN", "Doe^Jane"), (0x00100020, "LO", "P-17"),
        (0x00100030, "DA", "19800512"), (0x00100040, "CS", "F"), (0x00180050, "DS", "2.5"), (0x00185100, "CS", "HFS"),
    };

    /// <summary>The presenter's starting slide, focused as its start-over does.</summary>
    protected PresenterSlide focusedSlide;

    /// <summary>PathManager's common data folder on Linux (the user's application data), as it is before the start.</summary>
    protected string dicomFolder { get { return Path.Combine(dataFolder, "config", "VELLANEX", Application.productName, "DICOM"); } }

    /// <summary>The .cdm pose of a second set's plane: beside the first one's, where the mouse reaches it.</summary>
    protected const string Beside = "  <initialPlanePositionString>1.2,0,0</initialPlanePositionString>\n";

    /// <summary>Slice values spread over the default window (31703..33832) and past both of its ends.</summary>
    protected static ushort[] Pixels(int slice)
    {
        return Enumerable.Range(0, Size * Size).Select(i => (ushort)(31000 + (i * 13 + slice * 500) % 4000)).ToArray();
    }

    /// <summary>A set's folder with its slices slice0.dcm… and its .cdm meta; cdm adds elements (the plane pose).</summary>
    protected string Set(string folder, int slices = 3, string cdm = "", params (uint, string, string)[] tags)
    {
        string dir = Path.Combine(dicomFolder, folder);
        Directory.CreateDirectory(dir);
        for (int s = 0; s < slices; s++)
            DicomWriter.Write(Path.Combine(dir, "slice" + s + ".dcm"), Size, Size, Pixels(s), tags.Length > 0 ? tags : Tags);
        File.WriteAllText(Path.Combine(dir, folder.ToLowerInvariant() + ".cdm"),
            "<?xml version=\"1.0\" encoding=\"utf-16\"?>\n<MelreVanMeta>\n  <guid>" + Guid.NewGuid() + "</guid>\n" +
            "  <minIndex>0</minIndex>\n  <dicomFileNameWithWildcard>slice{0}.dcm</dicomFileNameWithWildcard>\n" +
            "  <maxIndex>" + (slices - 1) + "</maxIndex>\n" + cdm + "</MelreVanMeta>\n");
        return dir;
    }

    /// <summary>The program started, its CA scene loaded, then the presenter's starting slide, focused (the slide
    /// list's part).</summary>
    protected void Scene()
    {
        StartPlayer();
        Run("frames 3");
        Run("add Slides/Start UIButton", "add Slides/Start ObvoRa.PresenterSlide", "frames 1");
        focusedSlide = Get<PresenterSlide>("Slides/Start");
        focusedSlide.guid = Guid.NewGuid();
        focusedSlide.myState = new AnatomyState();
        NotificationCenter.DefaultCenter().PostNotification(focusedSlide, "SetToSlide", focusedSlide.myData);
        Run("frames 1");
    }

    /// <summary>A slide's anatomy state holding this DICOM state, as AnatomyState.Current() fills it in.</summary>
    protected static AnatomyState Kept(DicomStateData dicom) { return new AnatomyState { dicomData = dicom }; }

    /// <summary>The transition a slide posts when it is shown.</summary>
    protected void Transition(AnatomyState state, float seconds)
    {
        var transition = new TransitionAnatomyState { finalState = state, transitionDuration = seconds };
        NotificationCenter.DefaultCenter().PostNotification(focusedSlide, "DoStateTransition", transition);
    }

    protected static DicomController dicom { get { return DicomController.use; } }

    protected static DicomSliceRig Rig(string folder)
    {
        return UnityEngine.Object.FindObjectsOfType<DicomSliceRig>().Single(r => r.name.StartsWith(folder + "_"));
    }

    protected static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    /// <summary>The path of a set's slice plane.</summary>
    protected static string Plane(string folder) { return PathOf(Rig(folder).transform) + "/Plane"; }

    /// <summary>The widget at rest: slid in (half a second) and grown to the open set's image, or back to its least
    /// size (a second), so that its controls stand at their places.</summary>
    protected void Settle() { Run("wait 1.1"); }

    /// <summary>The whole pixel where the mouse finds a control of the widget (a mouse moves by whole pixels).</summary>
    protected Vector3 At(string path)
    {
        Vector3 at = Reach(Find(path));
        return new Vector3(Mathf.Round(at.x), Mathf.Round(at.y));
    }

    /// <summary>Drags a control of the widget as a user does: pressed where the mouse finds it, moved by (dx, dy) pixels,
    /// let go there.</summary>
    protected void Drag(string path, float dx, float dy) { Drag(At(path), dx, dy); }

    /// <summary>Presses the mouse on a control of the widget where the mouse finds it, and holds it; returns the point.</summary>
    protected Vector3 Press(string path)
    {
        Vector3 at = At(path);
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0 down", "frames 2");
        return at;
    }

    /// <summary>Moves the held mouse to a point of the screen.</summary>
    protected void MoveTo(Vector3 at) { Run("mouse " + F(at.x) + " " + F(at.y), "frames 1"); }

    /// <summary>Lets go of the held mouse at a point.</summary>
    protected void LetGo(Vector3 at) { Run("mouse " + F(at.x) + " " + F(at.y) + " 0 up", "frames 2"); }

    /// <summary>Clicks a set's slice plane where the mouse finds it.</summary>
    protected void Open(string folder) { Click(Plane(folder)); }

    protected string Text(string overlay) { return Get<UILabel>(W + "/" + overlay).text; }

    /// <summary>The look-up table's value for a pixel: black up to the window's low end, white from its high end.</summary>
    protected static float Windowed(ushort value, float contrast, float luminance)
    {
        float range = Math.Max(65536 * contrast, 2f);
        int low = (int)(65536 * luminance - range / 2), high = (int)(65536 * luminance + range / 2);
        return value <= low ? 0f : value >= high ? 1f : (value - low) / range;
    }

    /// <summary>The widget's image shows this slice through this window and level.</summary>
    protected void AssertImage(int slice, float contrast, float luminance)
    {
        UITexture view = Get<UITexture>(W + "/Texture");
        Assert.True(view.enabled);
        var image = (Texture2D)view.mainTexture;
        Assert.Equal(Size, image.width);
        Assert.Equal(Size, image.height);
        Color[] shown = image.GetPixels();
        ushort[] values = Pixels(slice);
        for (int i = 0; i < values.Length; i++)
            Assert.True(Math.Abs(shown[i].r - Windowed(values[i], contrast, luminance)) <= 0.5f / 255 + 1e-4f, "pixel " + i);
    }

    /// <summary>No DICOM code threw, and the host ran every command.</summary>
    protected void NoFaults()
    {
        var ours = Engine.exceptions.Where(e => (e.StackTrace ?? "").Contains("Dicom")).ToList();
        Assert.True(ours.Count == 0, string.Join("\n", ours));
        Assert.DoesNotContain("error: ", log);
    }
}
