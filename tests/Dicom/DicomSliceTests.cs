/*
 * Checks that opening a set shows slice 0 through the default window. A slice file that isn't
 * DICOM, or is gone, leaves the widget empty and logs why, while the other slices still open. Set
 * returns the set's folder, so a test can replace or delete slices before the program starts.
 */
using System.IO;
using MelreVan;
using Xunit;

public class DicomSliceTests : DicomTest
{
    [Fact]
    public void OpeningASetShowsItsFirstSliceThroughTheWindowLevelTable()
    {
        if (Isolated()) return;
        Set("Head");
        Scene();
        Run("key LeftAlt+D", "frames 3");

        Open("Head");

        Assert.Equal(0, dicom.slice);
        AssertImage(0, 0.0325f, 0.5f);
        NoFaults();
    }

    [Fact]
    public void ASliceThatIsNotDicomOrIsMissingLeavesTheWidgetEmpty()
    {
        if (Isolated()) return;
        string head = Set("Head");
        File.WriteAllText(Path.Combine(head, "slice1.dcm"), "not a DICOM file");
        File.Delete(Path.Combine(head, "slice2.dcm"));
        Scene();
        Run("key LeftAlt+D", "frames 3");
        Open("Head");
        Settle();

        Wheel(W + "/Texture", 0.1f);

        // The slice index still moves to 1 though its file fails; the widget disables the image
        // and clears the patient overlay.
        Assert.Equal(1, dicom.slice);
        Assert.False(dicom.hasDicom);
        Assert.False(Get<UITexture>(W + "/Texture").enabled);
        Assert.Equal("", Text("PatientInfo"));
        Assert.Contains("Dicom failed to load: " + Path.Combine(head, "slice1.dcm"), log);

        Settle();   // the window back to its least size, the empty image with it
        Wheel(W + "/Texture", 0.1f);

        Assert.Equal(2, dicom.slice);
        Assert.False(Get<UITexture>(W + "/Texture").enabled);
        Assert.Contains("Dicom file does not exist: " + Path.Combine(head, "slice2.dcm"), log);

        // Back at slice 0, the valid file loads again with the default window.
        Wheel(W + "/Texture", -0.2f);

        AssertImage(0, 0.0325f, 0.5f);
        NoFaults();
    }
}
