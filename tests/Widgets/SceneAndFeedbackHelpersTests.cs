using ObvoRa;
using UnityEngine;
using Xunit;

public class SceneAndFeedbackHelpersTests : PlayerTest
{
    [Fact]
    public void MarkersKeepTheirScreenSizeAndAxisAndEffectsGoAway()
    {
        if (Isolated()) return;
        Run("new FocusRoot/FocusCamera",
            "add FocusRoot/FocusCamera Camera",
            "add FocusRoot/FocusCamera PelteTo.FocusCamera",
            "set FocusRoot/FocusCamera Transform.localPosition 0,0,-10",
            "new Anatomy/Bone/Landmark",
            "add Anatomy/Bone/Landmark ConstantSize",
            "set Anatomy/Bone/Landmark ConstantSize.size 20",
            "add Anatomy/Bone/Landmark RestrictPosition",
            "set Anatomy/Bone/Landmark RestrictPosition.RestrictY true",
            "new Sparks",
            "add Sparks ParticleSystem",
            "add Sparks ParticleSystemAutoDestruct",
            "frames 1");
        // 20 pixels at 10 units from a 60° camera on a 1080-pixel screen
        float tenAway = 20f * 2f * 10f * Mathf.Tan(30f * Mathf.Deg2Rad) / 1080f;
        Assert.Equal(tenAway, Find("Anatomy/Bone/Landmark").transform.localScale.x, 4);

        Run("set Anatomy/Bone Transform.localScale 2,2,2", "set Anatomy/Bone/Landmark Transform.position 0,3,10", "frames 1");
        Assert.Equal(tenAway, Find("Anatomy/Bone/Landmark").transform.localScale.x, 4);   // twice as far, in a parent twice as big
        Assert.Equal(0f, Find("Anatomy/Bone/Landmark").transform.localPosition.y);        // held on its axis

        Run("wait 4.9");
        Assert.NotNull(Find("Sparks"));
        Run("wait 0.2");
        Assert.Throws<System.ArgumentException>(() => Find("Sparks"));   // gone once its 5-second run is over
    }

    [Fact]
    public void MaskingTheSceneBlocksUIInputAndTheBackgroundFlashes()
    {
        if (Isolated()) return;
        Run("new UI Root/Camera",
            "add \"UI Root/Camera\" Camera",
            "add \"UI Root/Camera\" UICamera",
            "add \"UI Root/Camera\" UI_DisableOnSceneMask",
            "new \"UI Root/Background\"",
            "add \"UI Root/Background\" UISprite",
            "set \"UI Root/Background\" UISprite.color 0,0,0.5",
            "add \"UI Root/Background\" PelteTo.BackgroundColor",
            "frames 1");
        var camera = Get<UICamera>("UI Root/Camera");
        camera.eventReceiverMask = 1 << 5;   // the UI layer, as the inspector holds it (the host writes no LayerMask)

        NotificationCenter.DefaultCenter().PostNotification(camera, "MaskScene");   // as the file dialog opens
        Assert.Equal(0, camera.eventReceiverMask.value);
        NotificationCenter.DefaultCenter().PostNotification(camera, "UnmaskScene");
        Assert.Equal(32, camera.eventReceiverMask.value);

        // a wrong quiz answer flashes the background red, then it fades back
        PelteTo.BackgroundColor.use.BumpBackgroundColor(Color.red, 0.5f);
        Assert.Equal(Color.red, Get<UISprite>("UI Root/Background").color);
        Run("frames 31");
        Assert.Equal(new Color(0, 0, 0.5f), Get<UISprite>("UI Root/Background").color);

        // hints (no user in the program) are kept once each
        int added = 0;
        Hint.HintAdded += () => added++;
        Hint.AddHint("Right-click a structure to hide it");
        Hint.AddHint("Right-click a structure to hide it");
        Hint.allowHints = false;
        Hint.AddHint("Drag to orbit");
        Assert.Equal(1, added);
        Assert.Single(Hint.hints);
    }
}
