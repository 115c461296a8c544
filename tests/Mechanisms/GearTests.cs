/*
 * Drives gear and joint demos from their input gauges and measures how far each link turns over a
 * counted number of frames. The measured turns are compared against fixed gear ratios, or for the
 * universal joint against the cross's wobble formula. Slide strings are then posted and read back
 * from the gauge labels. The Turns helper fixes the order: start-up wait, drag, settle, sample,
 * run 30 frames, sample again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GearTests : MechanismTest
{
    [Fact]
    public void UniversalJointGaugesTurnTheInputAndWobbleTheCrossAndASlideRestoresBoth()
    {
        if (Isolated()) return;
        // All three links rotate.
        Mechanism("UniversalJoint_c", "UniversalJoint_v", MechanismXml("Joint:InputLink,DOF1,DOF2"));
        Run("wait 4");
        Assert.Equal("6.0 [RPM]", Gauge("UniversalJoint-Input").myLabel.text);   // nudged to 15 %

        DragTo("UniversalJoint-Input", 20f);
        DragTo("UniversalJoint-Flex", -10f);
        Run("frames 1");
        Assert.Equal("Flex: -10 deg", Gauge("UniversalJoint-Flex").myLabel.text);
        float q0 = Q("InputLink");
        Run("frames 10");
        float q = Q("InputLink");
        Near(20f, Turn(q0, q));   // 20 rpm = 2 degrees a frame
        // With a flex of -10, DOF1 follows flex × cos q and DOF2 follows -flex × sin q; at q = 0
        // they read -10 and 0, compared modulo 360.
        Near(0f, Turn(Q("DOF1"), -10f * Mathf.Cos(q * Mathf.Deg2Rad)));
        Near(0f, Turn(Q("DOF2"), 10f * Mathf.Sin(q * Mathf.Deg2Rad)));

        // The first field is the flex and the second the rpm. Two frames after the slide the input
        // value is still 0, and it reaches 30 only after the three-second wait.
        Slide("12\t30");
        Run("frames 2");
        Assert.Equal(0f, Gauge("UniversalJoint-Input").value);
        Run("wait 3");
        Assert.Equal("30.0 [RPM]", Gauge("UniversalJoint-Input").myLabel.text);
        Assert.Equal("Flex: 12 deg", Gauge("UniversalJoint-Flex").myLabel.text);
    }

    // Drags the gauge after the panel's 15 % nudge and returns how far each link turns in 30 frames.
    float[] Turns(string gaugeName, float value, params string[] links)
    {
        Run("wait 4");
        DragTo(gaugeName, value);
        Run("wait 3");
        float[] before = links.Select(l => Q(l)).ToArray();
        Run("frames 30");
        // Each link's change is unwrapped by Turn, so any turn under 180 degrees in 30 frames is
        // read correctly.
        return links.Select((l, i) => Turn(before[i], Q(l))).ToArray();
    }

    [Fact]
    public void BeveledGearGaugeTurnsInputAndOutputGearsAndBearings()
    {
        if (Isolated()) return;
        Mechanism("BeveledGear_c", "BeveledGear_v", MechanismXml("Gears:InputLink,InputBearingLink,LowerLink,LowerLinkBearings,Output,OutputBearingLink"));
        float[] t = Turns("BeveledGear-Input", 10f, "InputLink", "InputBearingLink", "LowerLink", "LowerLinkBearings", "Output", "OutputBearingLink");
        Near(30f, t[0], 0.05f);   // 10 rpm = 1 degree a frame
        // Each bearing turns at half its gear. The lower and output gears turn at minus half the
        // input, 30 becoming -15.
        Near(15f, t[1], 0.05f);
        Near(-15f, t[2], 0.05f);
        Near(-7.5f, t[3], 0.05f);
        Near(-15f, t[4], 0.05f);
        Near(-7.5f, t[5], 0.05f);
        Slide("4");
        Run("wait 2");
        Assert.Equal("4.0 [RPM]", Gauge("BeveledGear-Input").myLabel.text);
    }

    [Fact]
    public void HelicalGearsGaugeTurnsTheOutputAtThirtyToTwenty()
    {
        if (Isolated()) return;
        Mechanism("HelicalGears_c", "HelicalGears_v", MechanismXml("Gears:InputLink,InputBearingLink,OutputLink,OutputBearingLink"));
        float[] t = Turns("HelicalGears-Input", 20f, "InputLink", "InputBearingLink", "OutputLink", "OutputBearingLink");
        Near(60f, t[0], 0.05f);
        Near(30f, t[1], 0.05f);
        // The output turns -1.5 times the input, -90 against 60, and each bearing turns at half
        // its gear.
        Near(-90f, t[2], 0.05f);
        Near(-45f, t[3], 0.05f);
        Slide("15");
        Run("wait 2");
        Assert.Equal("15 [RPM]", Gauge("HelicalGears-Input").myLabel.text);
    }

    [Fact]
    public void WormGearGaugeTurnsTheGearAnEighthOfTheWorm()
    {
        if (Isolated()) return;
        Mechanism("WormGear_c", "WormGear_v", MechanismXml("Gears:WormLink,WormBearingsLink,GearLink,GearBearingsLink"));
        float[] t = Turns("WormGear-Input", 20f, "WormLink", "WormBearingsLink", "GearLink", "GearBearingsLink");
        Near(60f, t[0], 0.05f);
        Near(30f, t[1], 0.05f);
        // The gear turns one eighth of the worm, 7.5 against 60, and each bearing turns at half
        // its shaft.
        Near(7.5f, t[2], 0.05f);
        Near(3.75f, t[3], 0.05f);
        Slide("5");
        Run("wait 2");
        Assert.Equal("5 [RPM]", Gauge("WormGear-Input").myLabel.text);
    }

    [Fact]
    public void RackAndPinionGaugeTurnsThePinionAndSlidesTheRackAndASlideRestoresEitherSide()
    {
        if (Isolated()) return;
        // The pinion and bearing rotate, and the rack slides.
        Mechanism("RackAndPinion_c", "RackAndPinion_v", MechanismXml("Steering:Rotation,BearingLink,Translation~"));
        Run("wait 4");
        DragTo("RackAndPinion-Input", 25f);
        Run("frames 1");
        Near(290f, Q("Rotation"));   // -70 degrees
        // 325 is -35 modulo 360, half the pinion's -70.
        Near(325f, Q("BearingLink"));
        // The rack slides -0.0443 per degree of pinion turn: -70 degrees gives 3.101.
        Near(-70f * -0.0443f, Q("Translation"));

        // Slide values are pinion angles. 25% gave -70 and 70 shows as 75%, so angle = 2.8 ×
        // percent - 140; -98 then shows as 15%.
        Slide("70");
        Run("wait 2");
        Assert.Equal("Displace: 75%", Gauge("RackAndPinion-Input").myLabel.text);
        Slide("-98");
        Run("wait 2");
        Assert.Equal("Displace: 15%", Gauge("RackAndPinion-Input").myLabel.text);
        Near(-98f * -0.0443f, Q("Translation"));
    }
}
