/*
 * Drives four suspension rigs through their flex, brake and steering inputs and checks where the
 * links, shocks, springs and wheels end up. The first three tests load a mechanism by its _c/_v
 * pair and a link list, move a gauge or GUI slider, and compare link values. The last test builds
 * a standalone double wishbone from empty named children and checks world rotations and positions
 * instead. Expected values scale with the input percentage, so a 60 % flex gives 0.6 of each
 * link's full-scale value.
 */
using UnityEngine;
using Xunit;

public class SuspensionTests : MechanismTest
{
    [Fact]
    public void DependentSuspensionGaugeFlexesTheLinksShocksAndSprings()
    {
        if (Isolated()) return;
        Mechanism("DependentSusp_c", "DependentSusp_v", MechanismXml("Axle:Link1,Link2,UpperShockRight~,UpperShockLeft~"));
        // The spring children are added before the rig starts, because spring01's z scale is
        // checked after the flex.
        Child("DependentSusp_c", null, "spring");
        Child("DependentSusp_c", null, "spring01");
        Run("wait 4");
        DragTo("DependSusp-Input", 60f);
        Run("frames 1");
        Assert.Equal("Flex: 60%", Gauge("DependSusp-Input").myLabel.text);
        Near(357f, Q("Link1"));   // -5 x 0.6 degrees
        // Link2 scales the same way as Link1 but with a positive sign: 5 x 0.6 = 3.
        Near(3f, Q("Link2"));
        // The two upper shocks move by equal and opposite amounts, 2 x 0.6 = 1.2 each way.
        Near(1.2f, Q("UpperShockRight"));
        Near(-1.2f, Q("UpperShockLeft"));
        // The spring squashes linearly from scale 1 toward 0.85 with the flex, so 60 % gives 1 -
        // 0.15 x 0.6 = 0.91.
        Near(Mathf.Lerp(1f, 0.85f, 0.6f), Find(Part + "/spring01").transform.localScale.z);
        Slide("20");
        Run("wait 3");
        Assert.Equal("Flex: 20%", Gauge("DependSusp-Input").myLabel.text);
        // After the slide to 20 %, Link2 follows at 5 x 0.2 = 1.
        Near(1f, Q("Link2"));
    }

    [Fact]
    public void DiskBrakeGaugeClosesThePadsAndSlowsTheWheel()
    {
        if (Isolated()) return;
        Mechanism("DiskBrakes_c", "DiskBrakes_v", MechanismXml("Brake:WheelLink,OuterPadLink~,InnerPadLink~"));
        Run("wait 4");
        DragTo("DiskBrakes-Input", 40f);
        Run("frames 1");
        // At 40 % the pads close symmetrically, to -0.0024 and +0.0024, checked to within 0.00001.
        Near(-0.0024f, Q("OuterPadLink"), 0.00001f);
        Near(0.0024f, Q("InnerPadLink"), 0.00001f);
        float wheel = Q("WheelLink");
        Run("frames 12");
        Near(-6f, Turn(wheel, Q("WheelLink")));   // 50 degrees a second, 60 % of it
        DragTo("DiskBrakes-Input", 100f);
        Run("frames 1");
        // The reference angle is read again after the brake change, so only the twelve frames at
        // full brake are measured.
        wheel = Q("WheelLink");
        Run("frames 12");
        Near(0f, Turn(wheel, Q("WheelLink")));   // full brake holds the wheel
        // A slide value alone sets the brake gauge back to 25 %, as its label shows.
        Slide("25");
        Run("wait 3");
        Assert.Equal("Brake: 25%", Gauge("DiskBrakes-Input").myLabel.text);
    }

    [Fact]
    public void DoubleWishboneSlidersFlexAndSteerTheLowerArmsAndTheAntiRollBar()
    {
        if (Isolated()) return;
        // Each side's lower arm is a chain of three links, and the anti-roll bar is a single link;
        // the asserts read links by name within these groups.
        Mechanism("DoubleWishbone_c", "DoubleWishbone_v", MechanismXml("LeftSideLower:link01=1>link12=1>link23", "LeftSideUpper:Link=1",
            "RightSideLower:link01=1>link12=1>link23", "RightSideUpper:link=1", "torisonalDH:link"));
        Run("frames 2");
        // Flex 4 shows as 4 degrees on the left lower arm's first link and steering 15 as 15 on
        // the right lower arm's last link. The anti-roll bar link moves the opposite way: -4
        // wrapped to 356.
        Run("gui Flex 4", "gui Steering 15", "frames 2");
        Near(4f, Q("link01", "LeftSideLower"));
        Near(15f, Q("link23", "RightSideLower"));
        Near(356f, Q("link", "torisonalDH"));
    }

    /// <summary>
    /// Names of the empty children that the standalone double wishbone is given; the test creates
    /// each one under Suspension before driving it.
    /// </summary>
    static readonly string[] suspensionParts =
    {
        "crank", "center_screw02", "center_screw03", "crank02", "center_screw07", "center_screw04", "susp_pin01", "pivot_arm 1",
        "suspension_pin", "pinion_strut 1", "disc_cover", "brake_caliper", "brake_pads", "brake_calipep_safe_screw01",
        "caliper_mount_screws", "brakes_cylinder", "center_screw", "center_screw01", "susp_pin02", "pivot_arm", "suspension_pin 1",
        "pinion_strut", "disc_cover01", "brake_caliper01", "brake_pads01", "brake_calipep_safe_screw02", "caliper_mount_screws01",
        "brakes_cylinder01", "center_screw06", "center_screw05", "crank01", "crank03", "tire10", "rim11", "wheel_disc", "wheel_bolts",
        "tire12", "rim14", "wheel_disc01", "wheel_bolts01", "anti_role_bar"
    };

    [Fact]
    public void StandaloneDoubleWishboneSlidersSwingTheArmsAndWheelsAboutTheirPivots()
    {
        if (Isolated()) return;
        Run("new Suspension", "add Suspension DoubleWishboneSusp");
        foreach (string part in suspensionParts) Run("new \"Suspension/" + part + "\"");
        // The tire gets a known world position, so that its move after the flex can be measured
        // against it.
        Run("set Suspension/tire10 Transform.position 4.109,-0.084,2.13", "frames 2");

        Run("gui Flex 5", "frames 2");
        // the arms swing with the flex, the right side mirrored
        Near(0f, Quaternion.Angle(Quaternion.AngleAxis(5f, Vector3.left), Find("Suspension/crank").transform.rotation), 0.05f);
        Near(0f, Quaternion.Angle(Quaternion.AngleAxis(5f, Vector3.right), Find("Suspension/crank02").transform.rotation), 0.05f);
        Vector3 tire = Find("Suspension/tire10").transform.position;
        Assert.True(Vector3.Distance(tire, new Vector3(4.109f, -0.084f, 2.13f)) > 0.01f);   // the wheel rides up

        // Steering is applied on top of the flex. The tire's rotation must then differ from
        // identity by more than 5 of the 10 degrees asked for.
        Run("gui Steering 10", "frames 2");
        Assert.True(Quaternion.Angle(Quaternion.identity, Find("Suspension/tire10").transform.rotation) > 5f);   // and steers
    }
}
