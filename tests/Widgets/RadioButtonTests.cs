using PelteTo;
using UnityEngine;
using Xunit;

public class RadioButtonTests : PlayerTest
{
    void Button(string name, bool isDefault = false)
    {
        Run("new Tools/" + name,
            "add Tools/" + name + " BoxCollider",
            "add Tools/" + name + " UI_RadioButton",
            "set Tools/" + name + " UI_RadioButton.toggleGroupName Tools",
            "set Tools/" + name + " UI_RadioButton.buttonName " + name,
            "set Tools/" + name + " UI_RadioButton.isDefault " + isDefault);
    }

    [Fact]
    public void ClickingOneButtonTurnsTheOthersOffAndPostsToggled()
    {
        if (Isolated()) return;
        Button("Pan", true);
        Button("Orbit");
        Run("frames 40");
        Assert.True(UI_RadioButton.GetButtonState("Pan"));

        Run("send Tools/Orbit OnClick", "frames 1");

        Assert.True(UI_RadioButton.GetButtonState("Orbit"));
        Assert.False(UI_RadioButton.GetButtonState("Pan"));
        Assert.Equal("Orbit", UI_RadioButton.GetToggledButtonName("Tools"));
    }
}
