/*
 * Checks that the open DICOM set's plane can be dragged with the mouse along its axis to choose a
 * slice, and that the planes of sets that are not open stay put. OnAxis turns a point at distance
 * z along a rig's axis into rounded screen coordinates. Drag presses, moves and releases the left
 * button between two such points, with frames between the steps.
 */
using MelreVan;
using UnityEngine;
using Xunit;

public class DicomPlaneTests : DicomTest
{
    /// <summary>
    /// Each set gets maxDistance 0.5, so its three slices sit 0.25 apart along the axis.
    /// </summary>
    const string Upright = "  <maxDistance>0.5</maxDistance>\n  <planeRotationString>-0.7071068,0,0,0.7071068</planeRotationString>\n";

    // Sets whose slices stack upwards: a plane's axis (its rig's z) points up the screen. Knee stands beside Head.
    void UprightSets()
    {
        Set("Head", cdm: Upright);
        Set("Knee", cdm: Upright + "  <initialPlanePositionString>1,0,0</initialPlanePositionString>\n");
        Scene();
        Run("key LeftAlt+D", "frames 3");
    }

    /// <summary>The screen point of a point on a rig's axis.</summary>
    static string OnAxis(float z, string set = "Head")
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Rig(set).transform.TransformPoint(new Vector3(0, 0, z)));
        return Mathf.Round(p.x) + " " + Mathf.Round(p.y);
    }

    void Drag(string from, string to)
    {
        Run("mouse " + from + " 0 down", "frames 2", "mouse " + to, "frames 1", "mouse " + to + " 0 up", "frames 2");
    }

    [Fact]
    public void DraggingTheOpenSetsPlaneAlongItsAxisSetsTheSlice()
    {
        if (Isolated()) return;
        UprightSets();
        // A click at the Head plane's origin opens the set and selects its rig.
        Run("mouse " + OnAxis(0) + " 0", "frames 3");
        Assert.Equal(DicomSliceRig.State.selected, Rig("Head").currentState);

        // Dragging to 0.375 picks slice 1, and the plane then settles at slice 1's position, 0.25.
        Drag(OnAxis(0), OnAxis(0.375f));

        Assert.Equal(1, dicom.slice);
        Run("wait 1");
        Assert.Equal(0.25f, Find(Plane("Head")).transform.localPosition.z, 2);

        // 0.6 lies past maxDistance, so the drag ends on the last slice, 2.
        Drag(OnAxis(0.25f), OnAxis(0.6f));

        Assert.Equal(2, dicom.slice);
        AssertImage(2, 0.0325f, 0.5f);
        NoFaults();
    }

    [Fact]
    public void OnlyTheOpenSetsPlaneDrags()
    {
        if (Isolated()) return;
        UprightSets();

        // With no set open, dragging Head's plane opens nothing.
        Drag(OnAxis(0), OnAxis(0.375f));
        Assert.False(dicom.hasDicom);

        Run("mouse " + OnAxis(0) + " 0", "frames 3");
        // Head is open, so dragging Knee's plane changes neither the open set, its slice, nor
        // Knee's plane position.
        Drag(OnAxis(0, "Knee"), OnAxis(0.375f, "Knee"));
        Run("wait 1");

        Assert.Equal("Head", dicom.currentMelreVanMeta.localFolderName);
        Assert.Equal(0, dicom.slice);
        Assert.Equal(Vector3.zero, Find(Plane("Knee")).transform.localPosition);
        NoFaults();
    }
}
