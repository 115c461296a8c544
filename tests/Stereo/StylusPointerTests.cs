/*
 * Checks StylusPointer's state, and the laser colour, ring sprite and tooltip that go with it, as
 * the tracked stylus points at nothing, at a GUI-layer object, or at a labelled object on the
 * Default layer. It also checks that locking keeps the pointer's offset from the stylus, and that
 * showing the focus menu disables the pointer. Pointer wires up the pointer's parts and colours,
 * PointAt places a collider on the stylus ray, and Nudge moves the stylus slightly so the pointer
 * recomputes.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J197: the stylus laser pointer and its ring and tooltip, by what the stylus points at.
public class StylusPointerTests : StereoTest
{
    void Pointer()
    {
        // The colours set here are the ones the laser material must later show: blue over the
        // background and red over other objects.
        Run("new StylusPointer/Laser", "add StylusPointer/Laser MeshRenderer",
            "new StylusPointer/Tip",
            "new StylusPointer/Ring", "add StylusPointer/Ring UISprite",
            "new StylusPointer/TooltipRoot/Tooltip", "add StylusPointer/TooltipRoot/Tooltip UILabel",
            "add StylusPointer StylusPointer",
            "set StylusPointer StylusPointer.laserbeam #StylusPointer/Laser",
            "set StylusPointer StylusPointer.tip #StylusPointer/Tip",
            "set StylusPointer StylusPointer.screenRing #StylusPointer/Ring:UISprite",
            "set StylusPointer StylusPointer.tooltip #StylusPointer/TooltipRoot/Tooltip:UILabel",
            "set StylusPointer StylusPointer.tooltipRoot #StylusPointer/TooltipRoot",
            "set StylusPointer StylusPointer.backgroundColor 0,0,1",
            "set StylusPointer StylusPointer.defaultColor 1,0,0",
            "frames 1");
    }

    /// <summary>Puts an object on the layer where the stylus points, and nudges the stylus so it updates.</summary>
    void PointAt(string name, string layer, float distance)
    {
        Vector3 p = zSpaceStylus.use.stylusRay.GetPoint(distance);
        Run("new " + name, "add " + name + " BoxCollider", "set " + name + " Transform.position " + p.x + "," + p.y + "," + p.z);
        // The layer decides which state the pointer takes, GUI or other, so it is set before the
        // nudge.
        Find(name).layer = LayerMask.NameToLayer(layer);
        Nudge();
    }

    // The pointer updates when the stylus moves; a held stylus always moves a little.
    int nudges;
    void Nudge()
    {
        Run("frames 2");
        // The pre-increment makes each pose differ from the last one (z is -0.001, then -0.002),
        // so every call is a real move.
        Core.stylusPose = Matrix4x4.TRS(new Vector3(0f, 0f, -0.001f * ++nudges), Quaternion.identity, Vector3.one);
        Run("frames 1");
    }

    [Fact]
    public void TheLaserAndRingShowWhatTheStylusPointsAt()
    {
        if (Isolated()) return;
        ZSpaceOn();
        Pointer();
        ZSpacePlatformMenuHidden();
        Nudge();
        StylusPointer pointer = StylusPointer.use;
        UISprite ring = Get<UISprite>("StylusPointer/Ring");
        // Nothing is in the ray's path, so the laser shows in the background colour with the
        // unchecked ring.
        Assert.Equal(StylusPointer.State.overBackground, pointer.state);
        Assert.True(pointer.laserbeam.activeSelf);
        Assert.Equal(Color.blue, pointer.laserMaterial.color);
        Assert.Equal("checkmark_unchecked", ring.spriteName);

        // Over the GUI layer the laser hides, and the ring turns into the green Target sprite.
        PointAt("Panel", "GUI", 6f);
        Assert.Equal(StylusPointer.State.overGUI, pointer.state);
        Assert.False(pointer.laserbeam.activeSelf);
        Assert.Equal("Target", ring.spriteName);
        Assert.Equal(Color.green, ring.color);

        PointAt("Femur", "Default", 3f);
        // The label is added after PointAt has already nudged, so a further nudge is needed for
        // the tooltip to read it.
        Run("add Femur PelteTo.Label", "set Femur PelteTo.Label.label Femur");
        Nudge();
        Assert.Equal(StylusPointer.State.overOther, pointer.state);
        Assert.True(pointer.laserbeam.activeSelf);
        Assert.Equal(Color.red, pointer.laserMaterial.color);
        Assert.False(ring.gameObject.activeSelf);
        Assert.True(Find("StylusPointer/TooltipRoot").activeSelf);
        Assert.Equal("Femur", Get<UILabel>("StylusPointer/TooltipRoot/Tooltip").text);
        // the laser runs from the stylus to the point it hits
        Assert.Equal(Find("Femur").transform.position.z - 0.5f, pointer.transform.position.z, 3);
    }

    [Fact]
    public void ALockedPointerKeepsItsOffsetAndTheMenuTurnsItOff()
    {
        if (Isolated()) return;
        ZSpaceOn();
        Pointer();
        ZSpacePlatformMenuHidden();
        PointAt("Femur", "Default", 3f);
        Assert.Equal(StylusPointer.State.overOther, StylusPointer.use.state);
        Transform pointer = StylusPointer.use.transform;
        Vector3 offset = pointer.position - zSpaceStylus.use.transform.position;

        // The pointer is locked while it is over Femur, so the offset captured just before is the
        // one it must keep.
        NotificationCenter.DefaultCenter().PostNotification(null, "SetLockStylus", true);
        // moved off the object, the locked pointer stays where it was relative to the stylus
        Core.stylusPose = Matrix4x4.TRS(new Vector3(1f, 0f, -0.05f), Quaternion.identity, Vector3.one);
        // After a move of 1 m to the right, three frames let the locked pointer follow the stylus.
        Run("frames 3");
        Assert.Equal(StylusPointer.State.locked, StylusPointer.use.state);
        // The offset is compared within 1e-4, not exactly, because it is recomputed from
        // floating-point transforms.
        Assert.True(Vector3.Distance(offset, pointer.position - zSpaceStylus.use.transform.position) < 1e-4f);

        NotificationCenter.DefaultCenter().PostNotification(null, "SetLockStylus", false);
        // Unlocking sets the state at once, without a frame, back to overBackground.
        Assert.Equal(StylusPointer.State.overBackground, StylusPointer.use.state);

        // Showing the menu disables the pointer and hides both the laser and the ring.
        Run("set FocusMenu FocusPanelLogic.FocusMenuManager.state shown", "frames 1");
        Assert.Equal(StylusPointer.State.disabled, StylusPointer.use.state);
        Assert.False(StylusPointer.use.laserbeam.activeSelf);
        Assert.False(Find("StylusPointer/Ring").activeSelf);
    }
}
