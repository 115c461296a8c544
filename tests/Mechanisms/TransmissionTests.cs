/*
 * Tests each transmission mechanism: a differential, a clutch, manual, automatic, reduction,
 * planetary and two-speed gearboxes, a motor-driven gearbox and a Torsen unit. Each test builds
 * the mechanism from its controller, viewer and link list, then drives it through its input gauge,
 * gear buttons or dial. It samples link movement before and after a run of frames and compares the
 * turn with the gear ratios. Throughout, 30 rpm is 3 degrees a frame, so over 10 frames a link
 * turns as many degrees as its rpm. Most tests end by applying a slide string and checking that
 * the labels follow it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TransmissionTests : MechanismTest
{
    [Fact]
    public void ManualTransmissionGearButtonsShiftAndSetTheOutputRatioAndASlideRestoresGearAndRpm()
    {
        if (Isolated()) return;
        // The link list is one string with names separated by commas.
        Mechanism("ManualTrans_c", "ManualTrans_v", MechanismXml("Gearbox:InputLink,BottomShaftLink,Syncro5Link,Gear1Link,Gear2Link,Gear3Link,"
            + "Gear5Link,IdleLinkRotate,OutputLink,Syncro1_2Link,Syncro3_4Link,ShifterLinkRotate,ShifterLinkTrans~,GearShift1,GearShift2~,"
            + "Fork1_2Link~,Fork4_3Link~,Fork5Link~,SideLeverLink,IdleLinkTrans~"));
        Child("ManualTrans_c", null, "Shaft_Rev_5th_Spring_M");
        var c = Get<ManualTrans_c>(Part);
        // The shifter curves are assigned before the mechanism runs so that the buttons below use
        // these values.
        c.shifterRotation = new AnimationCurve(new Keyframe(0f, -10f), new Keyframe(1f, 10f));
        c.shifterDisplacement = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.65f, 0.1f), new Keyframe(1f, -0.1f));
        Run("wait 4");
        // Seven gear toggle buttons are expected before each of them is clicked.
        Assert.Equal(7, Find("UI Root/ContentInterface").GetComponentsInChildren<CSTextButton_Toggle>().Length);
        ClickEveryButton();

        DragTo("ManualTrans-Input", 30f);
        Click("Fourth");
        Run("wait 2");
        Assert.Equal("Input RPM: 30", Gauge("ManualTrans-Input").myLabel.text);
        // The label is the input divided by fourth gear's 3.48: 30 / 3.48 = 8.62.
        Assert.Equal("Output RPM: 8.62", Gauge("output").myLabel.text);   // 30 / 3.48
        Near(0.1f, Q("Fork4_3Link"));   // the 3rd/4th fork is shifted
        float in0 = Q("InputLink"), out0 = Q("OutputLink");
        Run("frames 10");
        Near(30f, Turn(in0, Q("InputLink")));   // 30 rpm = 3 degrees a frame
        Near(30f, Turn(out0, Q("OutputLink"))); // fourth is direct drive

        Click("First");
        Run("wait 2");
        Near(0f, Q("Fork4_3Link"));
        Near(0.1f, Q("Fork1_2Link"));
        in0 = Q("InputLink");
        out0 = Q("OutputLink");
        Run("frames 10");
        // In first gear the output turns 30 × 0.7741935 × 0.4375 ≈ 10.16 degrees over the 10
        // frames.
        Near(30f * 0.7741935f * 0.4375f, Turn(out0, Q("OutputLink")));
        Assert.Equal("Output RPM: 3.57", Gauge("output").myLabel.text);   // 30 / 8.4

        // The slide string carries two tab-separated values. Afterwards the input label reads 20
        // and the output reads 20 / 5.76 = 3.47.
        Slide("0.21\t20");
        Run("wait 3");
        Assert.Equal("Input RPM: 20", Gauge("ManualTrans-Input").myLabel.text);
        Assert.Equal("Output RPM: 3.47", Gauge("output").myLabel.text);   // second: 20 / 5.76
    }

    // Drags the input gauge after the panel's 15 % nudge, lets it settle and returns how far each link turns in N frames.
    float[] Turns(string gaugeName, float value, int frames, params string[] links)
    {
        // The first wait comes before the drag so that the panel's own nudge of the gauge is over
        // and does not overwrite the dragged value.
        Run("wait 4");
        DragTo(gaugeName, value);
        Run("wait 3");
        // Each link is sampled before the frames run; the results pair each link with its own
        // starting sample by index.
        float[] before = links.Select(l => Q(l)).ToArray();
        Run("frames " + frames);
        return links.Select((l, i) => Turn(before[i], Q(l))).ToArray();
    }

    /// <summary>
    /// The first gauge whose prepended text matches the prefix is returned; First throws if none
    /// matches.
    /// </summary>
    CSGauge Labelled(string prefix)
    {
        return Find("UI Root/ContentInterface").GetComponentsInChildren<CSGauge>().First(g => g.prependWith == prefix);
    }

    [Fact]
    public void GearboxAndMotorGaugeTurnsMotorUpperAndOutputShafts()
    {
        if (Isolated()) return;
        Mechanism("GearboxAndMotor_c", "GearboxAndMotor_v", MechanismXml("UpperShaft:Rotation", "OutputShaft:Rotation", "MotorShaft:Rotation"));
        Run("wait 4");
        DragTo("GearboxAndMotor-Input", 50f);
        Run("wait 3");
        float motor = Q("Rotation", "MotorShaft"), upper = Q("Rotation", "UpperShaft"), output = Q("Rotation", "OutputShaft");
        Run("frames 12");
        // 50 rpm is 300 degrees a second, 5 degrees a frame, so the motor turns 60 degrees over 12
        // frames.
        Near(60f, Turn(motor, Q("Rotation", "MotorShaft")), 0.05f);
        // The upper shaft turns opposite to the motor at 19/119 of its speed: -60 × 19 / 119 ≈
        // -9.58 degrees.
        Near(-60f * 19f / 119f, Turn(upper, Q("Rotation", "UpperShaft")), 0.05f);
        // The output turns a further 4/11 of the upper shaft in the opposite direction: 9.58 × 4 /
        // 11 ≈ 3.48 degrees.
        Near(60f * 19f / 119f * 4f / 11f, Turn(output, Q("Rotation", "OutputShaft")), 0.05f);
        Assert.Equal("Output RPM: 2.91", Gauge("output").myLabel.text);
        Slide("20");
        Run("wait 2");
        Assert.Equal("Input RPM: 20", Gauge("GearboxAndMotor-Input").myLabel.text);
    }

    [Fact]
    public void DifferentialGaugesSplitTheInputBetweenTheOutputsByTheBias()
    {
        if (Isolated()) return;
        Mechanism("Differential_c", "Differential_v", MechanismXml("Differential:InputLink,OutputLinkLeft,OutputLinkRight,InnerGearLink_Up,InnerGearLink_Down"));
        Run("frames 2");
        DragTo("input", 30f);
        Run("wait 2");
        // With the bias gauge untouched, both sides get the full 30 rpm.
        Assert.Equal("Left RPM: 30.0", Labelled("Left RPM: ").myLabel.text);   // an even bias
        Assert.Equal("Right RPM: 30.0", Labelled("Right RPM: ").myLabel.text);

        // Moving the bias to 100 sends the whole split to the left side: left reads 60 and right
        // reads 0.
        DragTo("bias", 100f);
        Run("wait 2");
        Assert.Equal("Left RPM: 60.0", Labelled("Left RPM: ").myLabel.text);
        Assert.Equal("Right RPM: 0.0", Labelled("Right RPM: ").myLabel.text);
        float input = Q("InputLink"), left = Q("OutputLinkLeft"), right = Q("OutputLinkRight"), spider = Q("InnerGearLink_Down");
        Run("frames 10");
        float turn = Turn(input, Q("InputLink"));
        Near(30f, turn, 0.05f);
        // The left output turns twice as far as the input and the right output stays still.
        Near(2f * turn, Turn(left, Q("OutputLinkLeft")), 0.05f);
        Near(0f, Turn(right, Q("OutputLinkRight")), 0.05f);
        // The spider gear turns with the input.
        Near(turn, Turn(spider, Q("InnerGearLink_Down")), 0.05f);
    }

    [Fact]
    public void ReductionGearboxGaugeDrivesTheCountershaftAndBothOutputs()
    {
        if (Isolated()) return;
        Mechanism("ReductionGearbox_c", "ReductionGearbox_v", MechanismXml("Gearbox:InputLink,CounterShaftLink,DriveShaftLink,OutputLink_High,IdleShaftLink,OutputLink_Low"));
        // The input is set to 1.8 rpm and the links are sampled over a single frame.
        float[] t = Turns("ReductionGearbox-Input", 1.8f, 1, "InputLink", "CounterShaftLink", "DriveShaftLink", "OutputLink_High", "IdleShaftLink", "OutputLink_Low");
        // 1.8 rpm × 100 gives 180 degrees a second, which is 3 degrees a frame.
        Near(3f, t[0], 0.01f);   // 100 x rpm degrees a second
        // The countershaft turns 3 × 0.33870968 ≈ 1.016 degrees and the drive shaft about 0.333.
        // The signs of the later shafts alternate as each stage reverses direction.
        float counter = 3f * 0.33870968f, drive = counter * 0.3275862f;
        Near(-counter, t[1], 0.01f);
        Near(drive, t[2], 0.01f);
        Near(-drive * 0.32786885f, t[3], 0.01f);
        Near(-drive * 0.4f, t[4], 0.01f);
        Near(drive * 0.4f * 0.24f, t[5], 0.01f);
        DragTo("ReductionGearbox-Input", 100f);
        Run("wait 3");
        Assert.Equal("High Output: 3.64", Labelled("High Output: ").myLabel.text);
        Assert.Equal("Low Output: 1.07", Labelled("Low Output: ").myLabel.text);
        Slide("50");
        Run("wait 3");
        Assert.Equal("Input: 50", Gauge("ReductionGearbox-Input").myLabel.text);
    }

    [Fact]
    public void TorsenDialSetsTheRpmAndTheBiasSliderSplitsTheOutputs()
    {
        if (Isolated()) return;
        Mechanism("TorsionDiff_c", "TorsionDiff_v", MechanismXml("Torsen:InputRotation,InputDriveLink,OutputLeft,OutputRight,LeftWorm1,LeftWorm2,LeftWorm3,RightWorm1,RightWorm2,RightWorm3"));
        Run("frames 2");
        // the dial sits in the lower right corner; pressing on it 90 degrees round asks for 90/309 of 60 rpm
        Run("mouse 1768 122 0 down", "frames 2", "mouse 1768 122 0 up", "wait 2");
        Near(60f * 90f / 309f, TorsionDiff_m.rpm, 0.01f);
        // The gui click at this position sets the bias to 1, which sends the whole output to the
        // left side.
        Run("gui 0.5 1", "wait 2");
        Assert.Equal(1f, TorsionDiff_m.bias);
        float input = Q("InputRotation"), left = Q("OutputLeft"), right = Q("OutputRight"), worm = Q("LeftWorm1");
        Run("frames 10");
        float turn = Turn(input, Q("InputRotation"));
        // The input turns as many degrees over the 10 frames as the dial's rpm.
        Near(TorsionDiff_m.rpm, turn, 0.05f);
        Near(2f * turn, Turn(left, Q("OutputLeft")), 0.05f);
        Near(0f, Turn(right, Q("OutputRight")), 0.05f);
        // The left worm turns with the left output, twice the input.
        Near(2f * turn, Turn(worm, Q("LeftWorm1")), 0.05f);
    }

    [Fact]
    public void PlanetaryGearboxGaugeTurnsTheCarrierAndPlanets()
    {
        if (Isolated()) return;
        Mechanism("PlanetaryGearbox_c", "PlanetaryGearbox_v", MechanismXml("Gearbox:InputLink,OutputLink,P1Gear,P2Gear,P3Gear"));
        // The input is set to 64 rpm and the links are sampled over 10 frames, so the turns read
        // directly in rpm.
        float[] t = Turns("PlanetaryGearbox-Input", 64f, 10, "InputLink", "OutputLink", "P2Gear");
        Near(64f, t[0], 0.05f);
        Near(10f, t[1], 0.05f);
        // The planet turns opposite to the carrier: -10 × 81 / 33 ≈ -24.5 degrees.
        Near(-10f * 81f / 33f, t[2], 0.05f);
        // An input of 64 giving 10 at the output means a 6.4 reduction.
        Assert.Equal("Output RPM: 10.00", Gauge("output").myLabel.text);
        Slide("32");
        Run("wait 3");
        Assert.Equal("Input RPM: 32", Gauge("PlanetaryGearbox-Input").myLabel.text);
    }

    [Fact]
    public void ClutchGaugesSlipTheOutputAndPressThePlates()
    {
        if (Isolated()) return;
        Mechanism("Clutch_c", "Clutch_v", MechanismXml("Clutch:InputLink,OutputLink,ThrowoutLink~,PressurePlateLink~"));
        // The spring child is created under the name "Springs" and is checked by that name below.
        Child("Clutch_c", "springPlate", "Springs");
        Run("wait 4");
        DragTo("Clutch-Input", 40f);
        DragTo("Clutch-Clutch", 25f);
        Run("wait 3");
        // An input of 40 with the clutch gauge at 25 gives 30 at the output.
        Assert.Equal("Output RPM: 30.0", Gauge("output").myLabel.text);
        float input = Q("InputLink"), output = Q("OutputLink");
        Run("frames 10");
        Near(40f, Turn(input, Q("InputLink")), 0.05f);
        Near(30f, Turn(output, Q("OutputLink")), 0.05f);
        Near(0.025f, Q("ThrowoutLink"));
        Near(-0.005f, Q("PressurePlateLink"));
        // The spring scale is Lerp(1, 0.125, 0.25) = 1 - 0.875 × 0.25 = 0.78125.
        Near(Mathf.Lerp(1f, 0.125f, 0.25f), Find(Part + "/Springs").transform.localScale.z);
    }

    [Fact]
    public void AutomaticTransmissionGearButtonsTurnTheShiftCamAndSetTheOutputRatio()
    {
        if (Isolated()) return;
        Mechanism("AutoTrans_c", "AutoTrans_v", MechanismXml("Gearbox:InputLink,Dog1_2Link,Dog3_4Link,Dog5_6Link,DogRevLink,ShiftCamLink,"
            + "Fork1_2Link~,Fork3_4Link~,Fork5_6Link~,ForkRevLink~,ReverseShifterLink,ShifterLink,ShiftCollarLink~,OutputShaftLink,"
            + "Gear1Input,Gear2Input,Gear3Input,Gear4Input,Gear5Input,Gear6Input,IdleLink,GearRevInput,OutputGearLink"));
        var c = Get<AutoTrans_c>(Part);
        // The fork curves are flat from 0 to 360, so each fork's position does not depend on the
        // cam angle. Only the 3/4 fork sits at 0.1.
        c.fork12 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(360f, 0f));
        c.fork34 = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(360f, 0.1f));
        c.fork56 = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(360f, 0f));
        Run("wait 4");
        // Eight gear toggle buttons are expected before each of them is clicked.
        Assert.Equal(8, Find("UI Root/ContentInterface").GetComponentsInChildren<CSTextButton_Toggle>().Length);
        ClickEveryButton();

        DragTo("AutoTrans-Input", 20f);
        Click("Fourth");
        Run("wait 3");
        // In fourth the shift cam settles at 0.37 × 360 = 133.2 degrees.
        Near(0.37f * 360f, Q("ShiftCamLink"), 0.05f);
        Near(0.1f, Q("Fork3_4Link"));
        // The label is the input divided by 3.48: 20 / 3.48 = 5.75.
        Assert.Equal("Output RPM: 5.75", Gauge("output").myLabel.text);   // 20 / 3.48
        float input = Q("InputLink"), output = Q("OutputShaftLink");
        Run("frames 10");
        Near(20f, Turn(input, Q("InputLink")), 0.05f);
        // The output shaft turns opposite to the input: -20 × 1.0344827 ≈ -20.69 degrees over 10
        // frames.
        Near(-20f * 1.0344827f, Turn(output, Q("OutputShaftLink")), 0.05f);

        Click("Reverse");
        Run("wait 3");
        Near(-0.045f, Q("ForkRevLink"));
        output = Q("OutputShaftLink");
        Run("frames 10");
        // In reverse the output turns 20 × 1.1428572 × 2 ≈ 45.71 degrees, and its label is
        // negative: 20 / 1.575 = 12.70.
        Near(20f * 1.1428572f * 2f, Turn(output, Q("OutputShaftLink")), 0.05f);
        Assert.Equal("Output RPM: -12.70", Gauge("output").myLabel.text);   // 20 / 1.575

        Slide("0.63\t10");
        Run("wait 3");
        Assert.Equal("Input RPM: 10", Gauge("AutoTrans-Input").myLabel.text);
        // The slide sets the input to 10, and the cam angle is the same as in fourth.
        Near(0.37f * 360f, Q("ShiftCamLink"), 0.05f);
    }

    [Fact]
    public void TwoSpeedShifterButtonsSlideTheSelectorAndSetTheOutputSpeed()
    {
        if (Isolated()) return;
        Mechanism("TwoSpeedShifter_c", "TwoSpeedShifter_v", MechanismXml("ShiftMech:InputRotation,RingRotation,SelectorTranslation~,RingTranslation~,"
            + "SelectorRotation,LittleGearRotation,OutputShaft,BigGearRotation"));
        // The shifter curve runs from -0.2 to 0.2, and first gear puts the selector at 0.2.
        Get<TwoSpeedShifter_c>(Part).shifterRotation = new AnimationCurve(new Keyframe(-0.2f, -20f), new Keyframe(0.2f, 20f));
        Run("wait 4");
        ClickEveryButton();
        DragTo("TwoSpeedShifter-Input", 10f);
        Run("frames 1");
        // The gauge is dragged to 10 but reads 6 one frame later.
        Assert.Equal(6f, Gauge("TwoSpeedShifter-Input").value);   // the shifter runs at most 6 rpm

        Click("First Gear");
        Run("wait 3");
        Near(0.2f, Q("SelectorTranslation"), 0.001f);
        // First gear gives 6 × 35 / 45 = 4.67 at the output, turning opposite to the input.
        Assert.Equal("Output RPM: 4.67", Gauge("output").myLabel.text);
        float input = Q("InputRotation", "ShiftMech"), output = Q("OutputShaft", "ShiftMech");
        Run("frames 10");
        Near(6f, Turn(input, Q("InputRotation", "ShiftMech")), 0.05f);
        Near(-6f * 35f / 45f, Turn(output, Q("OutputShaft", "ShiftMech")), 0.05f);

        Click("Second Gear");
        Run("wait 3");
        output = Q("OutputShaft", "ShiftMech");
        Run("frames 10");
        // Second gear turns the output -6 × 100 / 60 = -10 degrees over 10 frames.
        Near(-6f * 100f / 60f, Turn(output, Q("OutputShaft", "ShiftMech")), 0.05f);

        Slide("3\t1");
        Run("wait 3");
        Assert.Equal("Input RPM: 3.00", Gauge("TwoSpeedShifter-Input").myLabel.text);
        // 2.33 is 3 × 35 / 45, the same ratio as first gear above.
        Assert.Equal("Output RPM: 2.33", Gauge("output").myLabel.text);
    }
}
