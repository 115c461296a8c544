/*
 * Checks how DICOM folders become sets. Each subfolder with a cdm meta file yields one set and one
 * slice rig, placed by the position, scale, rotation and maximum distance in its meta. Without a
 * DICOM folder the widget opens with no planes.
 */
using System.IO;
using System.Linq;
using MelreVan;
using UnityEngine;
using Xunit;

public class DicomSetsTests : DicomTest
{
    [Fact]
    public void EachFolderWithACdmFileIsASetPlacedAsItsMetaSays()
    {
        if (Isolated()) return;
        // Head's meta sets position 1,2,3, scale 2, a 90° turn about y and maxDistance 4; Knee
        // uses the defaults.
        Set("Head", cdm: "  <maxDistance>4</maxDistance>\n  <initialPlanePositionString>1,2,3</initialPlanePositionString>\n" +
                         "  <planeScaleString>2,2,2</planeScaleString>\n  <planeRotationString>0,0.7071068,0,0.7071068</planeRotationString>\n");
        Set("Knee", slices: 2);
        // A folder holding only a text file has no meta and does not count as a set.
        Directory.CreateDirectory(Path.Combine(dicomFolder, "Notes"));
        File.WriteAllText(Path.Combine(dicomFolder, "Notes", "readme.txt"), "no meta here");
        Scene();

        Assert.Equal(new[] { "Head", "Knee" }, dicom.dicomMetas.Select(m => m.localFolderName).OrderBy(n => n));

        Run("key LeftAlt+D", "frames 3");

        Transform head = Rig("Head").transform;
        Assert.Equal(new Vector3(1, 2, 3), head.localPosition);
        Assert.Equal(new Vector3(2, 2, 2), head.localScale);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), head.localRotation) < 0.01f);
        // maxDistance places the rig's maxPoint that far along its local z.
        Assert.Equal(4f, Rig("Head").maxPoint.localPosition.z);
        Assert.Equal(Vector3.zero, Rig("Knee").transform.localPosition);
        Assert.Equal(2, Object.FindObjectsOfType<DicomSliceRig>().Length);
        NoFaults();
    }

    [Fact]
    public void WithoutADicomFolderTheWidgetOpensWithNoPlanes()
    {
        if (Isolated()) return;
        // No set is created in this test, so no DICOM folder exists.
        Scene();

        Run("key LeftAlt+D", "frames 3");

        Assert.Empty(dicom.dicomMetas);
        Assert.NotNull(Find(W));
        Assert.Empty(Object.FindObjectsOfType<DicomSliceRig>());
        Assert.Equal(1f, Get<UILabel>(W + "/SelectAPlane").alpha);
        NoFaults();
    }
}
