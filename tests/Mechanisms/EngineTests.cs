/*
 * Builds each engine demo on a generated mechanism and drives it from its input gauge, or for the
 * V8 its dial. It then checks the link values the controller writes against crank and cam formulas
 * with fixed phases and gains. Each test wires the controller's particle and mesh fields to new
 * children of the part and waits out the start-up. It then sets an rpm and samples links over a
 * counted number of frames. Most tests end by posting a tab-separated slide string and checking
 * what the gauge or shaft reads back.
 */
using UnityEngine;
using Xunit;

public class EngineTests : MechanismTest
{
    /// <summary>
    /// Names each child after its field and puts a ParticleSystem on it, so the controller has an
    /// emitter to drive for every field passed.
    /// </summary>
    void Particles(string controller, params string[] fields)
    {
        foreach (string field in fields) Child(controller, field, field, "ParticleSystem");
    }

    [Fact]
    public void TwoStrokeGaugeTurnsTheCrankAndDrivesThePistonAndASlideRestoresIt()
    {
        if (Isolated()) return;
        // One mechanism: DriveShaftLink with DH length 1.1405 nests ConnectorLink (length 4.2) as
        // its sub-link, and PistonLink and VolumeLink slide.
        Mechanism("TwoStroke_c", "TwoStroke_v", MechanismXml("Engine:DriveShaftLink=1.1405>ConnectorLink=4.2,PistonLink~,VolumeLink~"));
        Particles("TwoStroke_c", "gasInCylinder", "exhaustEmitter", "intake1", "intake2", "bottomIntake", "spark");
        Child("TwoStroke_c", "cylinderVolume", "Cylinder");
        Run("wait 4");
        Assert.Equal("15 [RPM]", Gauge("TwoStroke-Input").myLabel.text);

        DragTo("TwoStroke-Input", 60f);
        Run("wait 2");
        Assert.Equal("60 [RPM]", Gauge("TwoStroke-Input").myLabel.text);
        // Turn unwraps the difference, so a shaft crossing 360 between the two samples still reads
        // +60.
        float q0 = Q("DriveShaftLink");
        Run("frames 10");
        float q = Q("DriveShaftLink");
        Near(60f, Turn(q0, q));   // 60 rpm = 6 degrees a frame
        // Only the cosine of this angle is used, so a negative remainder from % on a negative q
        // gives the same result.
        float crank = (q + 153f) % 360f;
        // At crank 0 the piston sits at 1.1405 + 1.016 = 2.1565, and at crank 180 at -0.1245.
        Near(1.1405f * Mathf.Cos(crank * Mathf.Deg2Rad) + 1.016f, Q("PistonLink"));
        // The volume link moves at minus half the piston, so a piston value of 2 gives -1.
        Near(-0.5f * Q("PistonLink"), Q("VolumeLink"));
        // The lerp factor runs from 0 at crank 180, a scale of 1.15, to 1 at crank 0, a scale of
        // 0.04; crank 90 gives 0.595.
        Near(Mathf.Lerp(1.15f, 0.04f, 0.5f * (Mathf.Cos(crank * Mathf.Deg2Rad) + 1f)), Find(Part + "/Cylinder").transform.localScale.y);

        // The first field, 30, comes back as the gauge value and label; the second field is not
        // checked here.
        Slide("30\t90");
        Run("wait 3");
        Assert.Equal(30f, Gauge("TwoStroke-Input").value);
        Assert.Equal("30 [RPM]", Gauge("TwoStroke-Input").myLabel.text);
    }

    [Fact]
    public void FourStrokeGaugeTurnsTheCamAndCrankLiftsTheValvesAndASlideRestoresTheStroke()
    {
        if (Isolated()) return;
        // All eleven links are top-level; the rods, valves, piston and gas slide, while the
        // shafts, arm and rockers rotate.
        Mechanism("FourStroke_c", "FourStroke_v", MechanismXml("Engine:CamshaftLink,CrankshaftLink,ConnectorArmLink,PistonLink~,GasLink~,"
            + "Rod1Link~,Rocker1,Valve1Link~,Rod2Link~,Rocker2,Valve2Link~"));
        Particles("FourStroke_c", "gasInCylinder", "exhaustEmitter", "intakeEmitter", "sparkEmitter");
        Child("FourStroke_c", "cylinderVolume", "Cylinder");
        // A triangle peaking at 0.2 halfway, so the expected lift below comes from the same curve
        // the controller reads.
        Get<FourStroke_c>(Part).lifterCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.2f), new Keyframe(1f, 0f));
        Run("wait 4");

        DragTo("FourStroke-Input", 50f);
        Run("wait 2");
        Assert.Equal("50 [RPM]", Gauge("FourStroke-Input").myLabel.text);
        float cam0 = Q("CamshaftLink");
        Run("frames 6");
        float cam = Q("CamshaftLink");
        Near(30f, Turn(cam0, cam));   // 50 rpm = 5 degrees a frame
        // The crank turns at minus twice the cam, compared modulo 360: a cam of 30 puts the crank
        // at -60, or 300.
        Near(0f, Turn(Q("CrankshaftLink"), -2f * cam));
        float crank = (Q("CrankshaftLink") + 249f) % 360f;
        // The piston ranges from 0.705 + 0.2527 = 0.9577 at crank 0 to -0.4523 at crank 180.
        Near(0.705f * Mathf.Cos(crank * Mathf.Deg2Rad) + 0.2527f, Q("PistonLink"));
        Near(-0.5f * Q("PistonLink"), Q("GasLink"));
        // The curve is sampled at (cam - 13) / 124, which spans 0 to 1 as the cam goes from 13 to
        // 137 degrees; a cam of 75 gives 0.5 and the peak lift 0.2.
        float lift = Get<FourStroke_c>(Part).lifterCurve.Evaluate((cam - 13f) / 124f);
        Near(lift, Q("Rod1Link"));
        // At the peak lift of 0.2 the rod reads 0.2 and the valve reads -0.16.
        Near(-0.8f * lift, Q("Valve1Link"));

        // The fields are rpm 0 and a cam angle of 150; the test expects the stopped cam to hold
        // 150 with the intake emitter playing.
        Slide("0\t150");
        Run("wait 2");
        Assert.Equal("0 [RPM]", Gauge("FourStroke-Input").myLabel.text);
        Near(150f, Q("CamshaftLink"));
        Assert.True(Get<ParticleSystem>(Part + "/intakeEmitter").isPlaying);   // the intake stroke
        Slide("40\t150");
        Run("wait 3");
        Assert.Equal("40 [RPM]", Gauge("FourStroke-Input").myLabel.text);
    }

    [Fact]
    public void SteamEngineGaugeTurnsTheShaftAndDrivesPistonAndValveAndASlideSetsTheShaftAngle()
    {
        if (Isolated()) return;
        Mechanism("SteamEngine_c", "SteamEngine_v", MechanismXml("Engine:DriveShaftLink,ConnectorRodLink,EccentricLink,PistonLink~,ValveLink~,"
            + "LowerVolumeLink~,UpperVolumeLink~"));
        Particles("SteamEngine_c", "steamIn_top", "steamIn_bottom", "steamOut_top", "steamOut_bottom");
        // These two fields take MeshRenderers rather than particle systems.
        Child("SteamEngine_c", "volumeUpper", "Upper", "MeshRenderer");
        Child("SteamEngine_c", "volumeLower", "Lower", "MeshRenderer");
        Run("wait 4");

        DragTo("SteamEngine-Input", 60f);
        Run("wait 2");
        float q0 = Q("DriveShaftLink");
        Run("frames 30");
        float q = Q("DriveShaftLink");
        Near(30f, Turn(q0, q));   // 60 on the gauge = 1 degree a frame
        // The piston ranges from 0.75 - 0.595 = 0.155 down to -1.345, leading the shaft by 37.5
        // degrees.
        Near(0.75f * Mathf.Cos((q + 37.5f) * Mathf.Deg2Rad) - 0.595f, Q("PistonLink"));
        Near(0.145f * Mathf.Cos((q + 126f) * Mathf.Deg2Rad) + 0.08522885f, Q("ValveLink"));
        // The sign is the reverse of the two-stroke, whose volume moves at minus half the piston.
        Near(0.5f * Q("PistonLink"), Q("UpperVolumeLink"));

        // The fields are rpm 0 and a shaft angle of 200; stopped at 200, the top steam inlet must
        // not play.
        Slide("0\t200");
        Run("wait 2");
        Assert.Equal("0 [RPM]", Gauge("SteamEngine-Input").myLabel.text);
        Near(200f, Q("DriveShaftLink"));
        Assert.False(Get<ParticleSystem>(Part + "/steamIn_top").isPlaying);   // no steam while stopped
    }

    [Fact]
    public void V8DialSetsTheRpmThatTurnsCrankAndCamAndWorksTheRockers()
    {
        if (Isolated()) return;
        string pistons = "", rockers = "";
        // For each of eight cylinders this adds an offset link of DH length 1, a connector of
        // length 2 and a rotating piston link. Each of sides a and b gets a sliding rod, a
        // rotating rocker and a sliding valve, so 24 piston and 48 rocker links sit after the two
        // shafts.
        for (int i = 1; i <= 8; i++)
        {
            pistons += ",P" + i + "LinkOffest=1,P" + i + "Link_Connector=2,P" + i + "Link_Piston";
            foreach (string side in new[] { "a", "b" }) rockers += ",Rod" + i + side + "~,Rocker" + i + side + ",Valve" + i + side + "~";
        }
        Mechanism("V8Engine_c", "V8Engine_v", MechanismXml("Engine:DriveShaftLink,CamShaftLink" + pistons + rockers));
        // Displacement over a full 0 to 360 degree cam turn, peaking at 0.1 at 180.
        Get<V8Engine_c>(Part).rodDisplacement = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(180f, 0.1f), new Keyframe(360f, 0f));
        Run("frames 2");

        // the dial sits in the lower right corner; pressing on it 45 degrees round asks for 45/309 of 300 rpm
        Run("mouse 1768 52 0 down", "wait 3", "mouse 1768 52 0 up", "frames 1");
        // 300 × 45 / 309 ≈ 43.7 rpm, within half an rpm.
        Near(300f * 45f / 309f, V8Engine_m.rpm, 0.5f);
        float crank0 = Q("DriveShaftLink"), cam0 = Q("CamShaftLink");
        Run("frames 2");
        float turn = Turn(crank0, Q("DriveShaftLink"));
        // Over two frames the crank turns 2 × rpm × 6 / 60 = rpm / 5 degrees, about 8.7 at 43.7
        // rpm.
        Near(2f * V8Engine_m.rpm * 6f / 60f, turn, 0.05f);
        Near(turn / 2f, Turn(cam0, Q("CamShaftLink")), 0.05f);
        // The curve is sampled at the cam angle plus 44 degrees; at the peak of 0.1 the rod reads
        // 0.115 and the valve -0.134.
        float lift = Get<V8Engine_c>(Part).rodDisplacement.Evaluate(Q("CamShaftLink") + 44f);
        Near(lift + 0.015f, Q("Rod2a"));
        Near(-1.34f * lift, Q("Valve2a"));
    }
}
