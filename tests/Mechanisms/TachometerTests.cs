/*
 * Tests that a tachometer gauge on a gearbox's input link drives the input, and through its
 * constraint the geared output. The test builds the gearbox from script commands and turns it from
 * the gauge. It then adds a slide, reads back what the tachometer stored in it and changes the
 * speed. Clicking the slide must put back the stored link positions and speed.
 */
using System.Linq;
using ObvoRa;
using UnityEngine;
using Xunit;

public class TachometerTests : MechanismTest
{
    // A scene-authored v2 gearbox (asset "Gearbox") with a tachometer on its input link and an output geared -1:2 to it.
    void Gearbox()
    {
        // The content interface is brought up before the scene objects are created.
        ContentInterface();
        // Objects are created first, then components are added, then fields are set, because each
        // set refers to a component an earlier add made.
        Run("new AnatomyRoot/Gearbox/Mech/Input",
            "new AnatomyRoot/Gearbox/Mech/Output",
            "add AnatomyRoot/Gearbox AssetName",
            "set AnatomyRoot/Gearbox AssetName.assetName Gearbox",
            "add AnatomyRoot/Gearbox/Mech DHMechanism_v2",
            "add AnatomyRoot/Gearbox/Mech/Input DHLink_v2",
            "set AnatomyRoot/Gearbox/Mech/Input DHLink_v2.myMechanism #AnatomyRoot/Gearbox/Mech:DHMechanism_v2",
            "add AnatomyRoot/Gearbox/Mech/Output DHLink_v2",
            "add AnatomyRoot/Gearbox/Mech/Output DHConstraint",
            "set AnatomyRoot/Gearbox/Mech/Output DHConstraint.inputLink #AnatomyRoot/Gearbox/Mech/Input:DHLink_v2",
            "set AnatomyRoot/Gearbox/Mech/Output DHConstraint.ratio -0.5",
            "add AnatomyRoot/Gearbox/Mech Tachometer",
            "set AnatomyRoot/Gearbox/Mech Tachometer.link #AnatomyRoot/Gearbox/Mech/Input:DHLink_v2");
    }

    /// <summary>
    /// Reads a gearbox link's current movement value, which the turn checks compare across frames.
    /// </summary>
    float Q(string link)
    {
        return Get<DHLink_v2>("AnatomyRoot/Gearbox/Mech/" + link).movement;
    }

    [Fact]
    public void TheTachometerGaugeDrivesTheMechanismAndASlideRestoresItsLinksAndSpeed()
    {
        if (Isolated()) return;
        Gearbox();
        Run("wait 5");
        // After five seconds the gauge has settled at 7.5 with no drag.
        Near(7.5f, Gauge("Gearbox-Input").value);   // 15 % of 50

        DragTo("Gearbox-Input", 30f);
        Run("wait 3");
        float input = Q("Input"), output = Q("Output");
        Run("frames 10");
        Near(30f, Turn(input, Q("Input")), 0.05f);   // 30 rpm = 3 degrees a frame
        // The output turns -15 degrees while the input turns 30, matching the constraint's -0.5
        // ratio.
        Near(-15f, Turn(output, Q("Output")), 0.05f);

        // the strip's Add makes a slide of the scene as it is: the tachometer stores its gauge and links in it
        Click(Find("UI Root/Slides/Add"));
        Run("wait 1");
        // The stored string is the text after the prefix on the last log line that starts with it.
        // The trailing carriage return is trimmed so the string compares equal to the slide's
        // data.
        string stored = log.Split('\n').Last(l => l.StartsWith("[Log] set: ")).Substring("[Log] set: ".Length).TrimEnd('\r');
        string[] values = stored.Split('\t');
        Assert.Equal("Gearbox-Input", values[0]);
        Near(30f, float.Parse(values[1]));
        // Single fails unless exactly one slide holds this stored string.
        PresenterSlide slide = PresenterController.use.slides.Single(s => s.myData.interactionVaraibles == stored);

        DragTo("Gearbox-Input", 0f);
        Run("wait 3");
        Assert.Equal(0f, Gauge("Gearbox-Input").value);

        Click(slide.gameObject);
        // Each link name in the stored values is followed by its position, so the value after
        // "Input" is the position to restore.
        Near(float.Parse(values[System.Array.IndexOf(values, "Input") + 1]), Q("Input"), 0.05f);
        Near(float.Parse(values[System.Array.IndexOf(values, "Output") + 1]), Q("Output"), 0.05f);   // set directly, not through the constraint
        Run("wait 3");
        // Once the restored speed has had time to apply, the label reads 30 again even though the
        // gauge was dragged to 0.
        Assert.Equal("30 [RPM]", Gauge("Gearbox-Input").myLabel.text);
    }
}
