/*
 * Drives motor and clock demos from their input gauges and checks how far links turn over a
 * counted number of frames. The brushless test also checks the phase colour set from the rotor
 * angle, and the clock test the gear train's fixed ratios. Most tests end with a slide string that
 * the gauge label must show. Each test goes through Turns, which waits out the start-up, drags,
 * settles and samples the links twice.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MotorTests : MechanismTest
{
    // After the panel's 15 % nudge: drags the gauge, lets the rpm settle, and returns how far each link turns in N frames.
    float[] Turns(string gaugeName, float value, int frames, params string[] links)
    {
        Run("wait 4");
        DragTo(gaugeName, value);
        Run("wait 3");
        float[] before = links.Select(l => Q(l)).ToArray();
        Run("frames " + frames);
        // Each link's change is unwrapped by Turn into the range (-180, 180].
        return links.Select((l, i) => Turn(before[i], Q(l))).ToArray();
    }

    [Fact]
    public void BrushlessMotorGaugeSpinsTheRotorAndSwitchesThePhaseCurrents()
    {
        if (Isolated()) return;
        Mechanism("BrushlessMotor_c", "BrushlessMotor_v", MechanismXml("Motor:RotorLink"));
        // The quotes keep the space inside the name for the command; the child is later found as
        // "Phase A".
        foreach (string phase in new[] { "A", "B", "C" }) Child("BrushlessMotor_c", null, "\"Phase " + phase + "\"", "MeshRenderer");
        // Positive current is green, negative magenta and off yellow, the three colours the
        // expected value is built from below.
        Run("set " + Part + " BrushlessMotor_c.current_positiveColor 0,1,0",
            "set " + Part + " BrushlessMotor_c.current_negativeColor 1,0,1",
            "set " + Part + " BrushlessMotor_c.current_offColor 1,1,0");
        Run("frames 2");
        // Exactly two text boxes, Charge first and then Current.
        string[] legends = Find("UI Root/ContentInterface").GetComponentsInChildren<CSTextBox>().Select(t => t.myLabel.text).ToArray();
        Assert.Equal(2, legends.Length);
        Assert.StartsWith("Charge:", legends[0]);
        Assert.StartsWith("Current:", legends[1]);

        float[] turns = Turns("BrushlessMotor-Input", 10f, 20, "RotorLink");
        Near(20f, turns[0], 0.05f);   // 10 rpm = 1 degree a frame
        float rotor = Q("RotorLink");
        // tic picks which of five 72-degree sectors the rotor is in, and tac which of six
        // 12-degree steps within it. At a rotor of 100, tic is 1 and tac is floor(6 × 28 / 72) =
        // 2, so phase A is negative and expected magenta.
        int tic = Mathf.FloorToInt(5f * rotor / 360f);
        int tac = Mathf.FloorToInt(6f * (rotor - 72 * tic) / 72f);
        int[] phaseA = { 1, 0, -1, -1, 0, 1 };
        Color expected = phaseA[tac] > 0 ? Color.green : phaseA[tac] < 0 ? new Color(1, 0, 1) : new Color(1, 1, 0);
        Assert.Equal(expected, Get<MeshRenderer>(Part + "/Phase A").material.color);
    }

    [Fact]
    public void ClockGaugeSetsTheSpeedTheSecondsTickAtAndTheGearTrainFollows()
    {
        if (Isolated()) return;
        Mechanism("Clock_c", "Clock_v", MechanismXml("Clock:PendulumLink,SecondsLink,SecondWheelLink,MinutesLink,ThirdWheelLink,HoursLink"));
        // A flat zero escape curve.
        Get<Clock_c>(Part).escapeMovement = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
        Run("wait 4");
        // After the start-up the gauge shows 1.5x.
        Assert.Equal("Speed: 1.5x", Gauge("Clock-Input").myLabel.text);
        DragTo("Clock-Input", 10f);
        Run("frames 1");
        float seconds0 = Q("SecondsLink"), wheel0 = Q("SecondWheelLink"), minutes0 = Q("MinutesLink");
        Run("frames 30");   // half a second at ten times: five ticks
        // Five ticks turn the seconds 30 degrees, six per tick.
        Near(30f, Turn(seconds0, Q("SecondsLink")));
        // The second wheel turns -0.1682243 times the seconds, and the minutes one tenth of the
        // seconds times that ratio.
        Near(-30f * 0.1682243f, Turn(wheel0, Q("SecondWheelLink")));
        Near(3f * 0.1682243f, Turn(minutes0, Q("MinutesLink")));
        float pendulum = Q("PendulumLink");
        // The pendulum angle is compared across the 0/360 wrap.
        Assert.True(pendulum <= 2f || pendulum >= 358f);   // swings 2 degrees either side

        Slide("2.5");
        Run("wait 2");
        Assert.Equal("Speed: 2.5x", Gauge("Clock-Input").myLabel.text);
    }

    [Fact]
    public void DirectDriveMotorGaugeTurnsTheRotor()
    {
        if (Isolated()) return;
        Mechanism("DirectDriveMotor_c", "DirectDriveMotor_v", MechanismXml("DHMechanism:Rotation"));
        float[] turns = Turns("DirectDrive-Input", 30f, 10, "Rotation");
        // A gauge value of 30 gives 30 degrees in ten frames.
        Near(30f, turns[0], 0.05f);
        Slide("12");
        Run("wait 2");
        Assert.Equal("12 [RPM]", Gauge("DirectDrive-Input").myLabel.text);
    }

    [Fact]
    public void DCMotorGaugeTurnsTheRotor()
    {
        if (Isolated()) return;
        Mechanism("DCMotor_c", "DCMotor_v", MechanismXml("Motor:RotationLink"));
        float[] turns = Turns("DCMotor-Input", 50f, 10, "RotationLink");
        // A gauge value of 50 gives 50 degrees in ten frames.
        Near(50f, turns[0], 0.05f);
        Slide("25");
        Run("wait 2");
        Assert.Equal("25.0 [RPM]", Gauge("DCMotor-Input").myLabel.text);
    }

    [Fact]
    public void AlternatorGaugeTurnsRotorAndBearingAtHalfSpeed()
    {
        if (Isolated()) return;
        Mechanism("Alternator_c", "Alternator_v", MechanismXml("Alternator:RotorLink,BearingLink"));
        float[] turns = Turns("Alternator-Input", 60f, 10, "RotorLink", "BearingLink");
        Near(60f, turns[0], 0.05f);
        // The bearing turns at half the rotor: 30 against 60 in ten frames.
        Near(30f, turns[1], 0.05f);
        Slide("80");
        Run("wait 2");
        Assert.Equal("80 [RPM]", Gauge("Alternator-Input").myLabel.text);
    }
}
