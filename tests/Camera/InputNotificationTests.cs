/*
 * The tests check that clicks and wheel turns on an anatomy object or on the background reach the
 * selection and the camera. They also check when a stylus press counts as a click. Selection is
 * read from CASelection.use and distance from FocusCamera.use. The stylus test fakes the stylus by
 * setting UICamera.currentTouchID to the registered primary ID before each OnPress that Run sends.
 */
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class InputNotificationTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    [Fact]
    public void InputOnAnObjectOrTheBackgroundReachesTheToolsAsNotifications()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 40");
        Tool("Orbit");

        // "ClickOnAnatomy" selects, "ScrollOnAnatomy" zooms, "PressOnBackground" clears
        Click(OnScreen(Bone1));
        Assert.Equal(new[] { Find(Bone1) }, CASelection.use.selection);
        // Each wheel step moves a quarter of the distance above 1. Going in, 5 − (5 − 1)/4 = 4.
        // Going out over the background, 4 + (4 − 1)/4 = 4.75.
        Wheel(Bone1, 0.1f);
        Assert.Equal(4f, cam.distance, 3);
        Wheel(new Vector3(960f, 950f), -0.1f);
        Assert.Equal(4.75f, cam.distance, 3);
        Click(new Vector3(960f, 950f));
        Assert.Empty(CASelection.use.selection);

        // a fall-through made by code stands in for the background
        FallthroughEventHandler.Init();
        Assert.Same(FallthroughEventHandler.use.gameObject, UICamera.fallThrough);
        CASelection.use.Set(Find(Bone1), CASelection.SelectionType.anatomy);
        // Once the code-made handler is the fall-through, a background click no longer clears the
        // selection.
        Click(new Vector3(960f, 950f));
        Assert.Single(CASelection.use.selection);
    }

    [Fact]
    public void AShortStylusPressOnAnObjectIsAClickThatPutsItBackWhereThePressFoundIt()
    {
        if (Isolated()) return;
        Scene();
        Run("new Stylus", "add Stylus zSpaceStylus", "set Stylus zSpaceStylus.enabled false", "frames 40");
        Tool("Orbit");
        // the stylus input registers its primary button's touch, as StylusCustomInput does
        CAButtonType.RegisterPrimaryButtonID(10);
        // The pose the stylus gives the bone mid-press, one unit above where the press found it.
        var moved = new PositionAndOrientationData("Skull\tBone1", new Vector3(-1f, 1f, 0f), Quaternion.identity);

        // The touch ID is set again before each OnPress so that each press and release is taken as
        // the stylus's primary button.
        UICamera.currentTouchID = 10;
        Run("send AnatomyRoot/Skull/Bone1 OnPress true");
        NotificationCenter.DefaultCenter().PostNotification(null, "SetPositionAndOrientation", moved);
        Run("frames 6");
        UICamera.currentTouchID = 10;
        Run("send AnatomyRoot/Skull/Bone1 OnPress false");

        // Six frames between press and release make a short press: the bone returns to -1,0,0 and
        // is selected.
        Assert.Equal(new Vector3(-1f, 0f, 0f), Find(Bone1).transform.localPosition);
        Assert.Equal(new[] { Find(Bone1) }, CASelection.use.selection);

        // a long press is no click: the object stays where the stylus took it
        UICamera.currentTouchID = 10;
        Run("send AnatomyRoot/Skull/Bone1 OnPress true");
        NotificationCenter.DefaultCenter().PostNotification(null, "SetPositionAndOrientation", moved);
        // A hold of half a second no longer counts as a click, so the bone keeps the stylus pose.
        Run("wait 0.5");
        UICamera.currentTouchID = 10;
        Run("send AnatomyRoot/Skull/Bone1 OnPress false");

        Assert.Equal(new Vector3(-1f, 1f, 0f), Find(Bone1).transform.localPosition);
    }
}
