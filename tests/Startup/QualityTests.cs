using UnityEngine;
using Xunit;

// J17 the quality lock: CheckQuality keeps the quality level at 0 (the fastest).
public class QualityTests : StartupScene
{
    [Fact]
    public void TheQualityLevelIsHeldAtTheFastest()
    {
        if (Isolated()) return;
        Started();
        Assert.NotEqual(0, QualitySettings.GetQualityLevel());
        Run("new Quality", "add Quality CheckQuality", "frames 1");
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        QualitySettings.SetQualityLevel(5);
        Run("frames 1");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
    }
}
