using UnityEngine;
using Xunit;

public class AnimationDebugGuiTests : SceneTest
{
    void Clip(string name, string clip, float duration, bool triggerable)
    {
        Run("new Cell/Clips/" + name,
            "add Cell/Clips/" + name + " CSModelAnimation",
            "set Cell/Clips/" + name + " CSModelAnimation.displayName " + name,
            "set Cell/Clips/" + name + " CSModelAnimation.animationName " + clip,
            "set Cell/Clips/" + name + " CSModelAnimation.duration " + duration,
            "set Cell/Clips/" + name + " CSModelAnimation.triggerable " + triggerable);
    }

    [Fact]
    public void PlayRunsTheModelsAnimationsAndAClipButtonPlaysThatClip()
    {
        if (Isolated()) return;
        // the rigged cell model with its clips in the CA scene (whose lesson controls' panel it adds its menu to), and
        // the debug GUI
        CAScene(false);
        Clip("Idle", "idle", 3, false);
        Clip("Divide", "divide", 2, true);
        Run("add Cell Animation", "set Cell Animation.animations idle:3;divide:2");
        Animation animation = Get<Animation>("Cell");
        Run("add Cell CSAnimationManager_Rigged",
            "set Cell CSAnimationManager_Rigged.animations #Cell/Clips/Idle:CSModelAnimation;#Cell/Clips/Divide:CSModelAnimation",
            "new Debug",
            "add Debug AnimationGUI",
            "frames 2");
        Assert.Contains("Play", GUI.shownTexts);
        Assert.Contains("Divide", GUI.shownTexts);
        Assert.DoesNotContain("Idle", GUI.shownTexts);   // only triggerable clips get a button

        Assert.False(animation.isPlaying);

        Run("gui Play", "frames 2");
        Assert.True(animation.IsPlaying("idle"));

        Run("gui Divide", "frames 2");
        Assert.True(animation.IsPlaying("divide"));
        Assert.True(Get<CSModelAnimation>("Cell/Clips/Divide").isActive);

        Run("wait 2.1");                                 // the clip has run its time: the next one follows
        Assert.True(animation.IsPlaying("idle"));

        Run("gui Play", "frames 2");
        Assert.False(animation.isPlaying);
        Assert.False(Get<CSModelAnimation>("Cell/Clips/Idle").isActive);
    }
}
