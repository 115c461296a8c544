/*
 * Checks Alt+D as a toggle for the DICOM widget and one slice plane per set. Clicking a plane
 * opens its set and hides and disables the other planes, and the X closes the set back to the
 * plane choice.
 */
using MelreVan;
using UnityEngine;
using Xunit;

public class DicomWidgetTests : DicomTest
{
    [Fact]
    public void AltDShowsTheWidgetWithAPlanePerSetAndClickingAPlaneOpensItsSet()
    {
        if (Isolated()) return;
        Set("Head");
        Set("Knee", cdm: Beside);
        Scene();

        Run("key LeftAlt+D", "frames 3");

        Assert.True(dicom.showUI);
        Assert.NotNull(Find(W).GetComponentInParent<DicomUIPanel>());
        // Before any set is opened, every plane is shown and the image stays disabled.
        Assert.Equal(DicomSliceRig.State.shown, Rig("Head").currentState);
        Assert.Equal(DicomSliceRig.State.shown, Rig("Knee").currentState);
        Assert.False(Get<UITexture>(W + "/Texture").enabled);

        Open("Head");

        Assert.True(dicom.hasDicom);
        Assert.Equal("Head", dicom.currentMelreVanMeta.localFolderName);
        Assert.Equal(DicomSliceRig.State.selected, Rig("Head").currentState);
        Assert.Equal(DicomSliceRig.State.hidden, Rig("Knee").currentState);
        Assert.False(Rig("Knee").GetComponentInChildren<UIButton>().isEnabled);
        Assert.True(Get<UITexture>(W + "/Texture").enabled);
        NoFaults();
    }

    [Fact]
    public void TheXClosesTheSetAndAltDAgainTakesTheWidgetAndItsPlanesAway()
    {
        if (Isolated()) return;
        Set("Head");
        Scene();
        Run("key LeftAlt+D", "frames 3");
        Open("Head");
        Settle();

        Click(W + "/Close");

        Assert.False(dicom.hasDicom);
        Assert.False(Get<UITexture>(W + "/Texture").enabled);
        Assert.Equal(DicomSliceRig.State.shown, Rig("Head").currentState);

        // Head is opened again so that Alt+D is checked with a set open: it closes the set and
        // removes the planes at once, while the widget stays for its slide-out and is gone by 0.6
        // seconds.
        Open("Head");
        Run("key LeftAlt+D", "frames 2");
        Assert.False(dicom.showUI);
        Assert.False(dicom.hasDicom);
        Assert.Empty(Object.FindObjectsOfType<DicomSliceRig>());
        Assert.NotNull(GameObject.Find("DicomWidget(Clone)"));
        Run("wait 0.6");
        Assert.Null(GameObject.Find("DicomWidget(Clone)"));
        NoFaults();
    }
}
