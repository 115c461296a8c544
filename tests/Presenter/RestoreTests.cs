/*
 * Tests the Restore button. With the slides cleared, it returns each changed property to how
 * Scene() built it: position, colour, alpha, links, camera, root and tool. With slides present, it
 * leaves the scene as it is and only stays disabled while a slide transition runs.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J70 Restore the scene: with no slides, the restore button puts the scene back as it was built.
public class RestoreTests : PresenterScene
{
    [Fact]
    public void WithoutSlidesRestorePutsObjectsColoursLinksCameraAndRootBack()
    {
        if (Isolated()) return;
        Scene();
        Load();
        OrbitTool();
        // Bone1 is built at (-1, 0, 0); lifting it to y = 2 and the changes below give each reset
        // something to undo.
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.red, new List<GameObject> { Anatomy(Bone2) });
        AppearanceController.use.SetAlpha(0.5f, new List<GameObject> { Anatomy(Bone1) });
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Anatomy(Bone1), Anatomy(Bone2) });
        FocusCamera.use.focusRotation = Quaternion.Euler(0f, 90f, 0f);
        Post("SetRootPosition", new Vector3(0f, 0f, 3f));
        Run("frames 2");

        // the slides cleared while a collection streams in (the presenter makes no first slide meanwhile)
        CollectionManager.use.isStreaming = true;
        PresenterController.use.ClearSlides(false, false);
        Run("frames 2");
        Tap("UI Root/Restore");
        // Disabled while the restore runs; the 3 s wait lets it finish.
        Assert.False(Get<UIButton>("UI Root/Restore").isEnabled);
        Run("wait 3");

        Assert.Equal(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(Color.white, Anatomy(Bone1).GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, Anatomy(Bone2).GetComponent<Renderer>().material.color);
        Assert.Equal(0, LinkedObjectController.use.linkedGroupCount);
        // Within 0.1 degree of the camera's reset rotation.
        Assert.True(Quaternion.Angle(Quaternion.Euler(FocusCamera.use.currentResetEuler), FocusCamera.use.focusRotation) < 0.1f);
        Assert.Equal(Vector3.zero, AnatomyRoot.use.transform.position);
        // The tool goes back from Orbit to Pan.
        Assert.True(UI_RadioButton.GetButtonState("Pan"));
        Assert.True(Get<UIButton>("UI Root/Restore").isEnabled);
        NoExceptions();
    }

    [Fact]
    public void WithSlidesRestoreLeavesTheSceneAndWaitsOutTheSlidesTransition()
    {
        if (Isolated()) return;
        Scene();
        Load();
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        Run("frames 2");
        Tap("UI Root/Restore");
        // Still disabled at 1.85 s but enabled by 2.05 s, roughly the 2 s slide transition.
        Run("wait 1.85");
        Assert.False(Get<UIButton>("UI Root/Restore").isEnabled);
        Run("wait 0.2");
        Assert.True(Get<UIButton>("UI Root/Restore").isEnabled);
        Assert.Equal(new Vector3(-1f, 2f, 0f), Anatomy(Bone1).transform.localPosition);
        NoExceptions();
    }
}
