/*
 * Tests Denavit–Hartenberg style mechanisms in three forms. One is read from XML with nested
 * rotary links and a prismatic slide, and is checked for link poses, carried model parts, angle
 * wrapping and freezing while peeling. The second is a v2 mechanism built in the scene, with a
 * ratio constraint, an absolute-ratio constraint, a curve constraint and a follower. The third is
 * a crank-and-piston solver. Positions are compared with the local Near, which allows a distance
 * of 0.001.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

public class DHMechanismTests : MechanismTest
{
    // An arm read from XML: a shoulder (2 long) carrying an elbow (1 long), a slide, and the model parts they carry.
    const string armXml = @"<?xml version=""1.0""?>
<ArrayOfDHMechanismData><DHMechanismData><mechanismName>Arm</mechanismName><rootPosition>0,0,0</rootPosition><rootOrientation>0,0,0,1</rootOrientation><links>
<DHLinkData><myName>Shoulder</myName><isRotation>true</isRotation><a>2</a><alpha>0</alpha><theta>0</theta><d>0</d>
  <linkedObjects><string>UpperArm</string></linkedObjects>
  <subLinks><DHLinkData><myName>Elbow</myName><isRotation>true</isRotation><a>1</a><alpha>0</alpha><theta>0</theta><d>0</d>
    <linkedObjects><string>Hand</string></linkedObjects></DHLinkData></subLinks></DHLinkData>
<DHLinkData><myName>Slide</myName><isRotation>false</isRotation><a>0</a><alpha>0</alpha><theta>0</theta><d>0.5</d></DHLinkData>
</links></DHMechanismData></ArrayOfDHMechanismData>";

    /// <summary>
    /// Writes the XML, creates Mech, UpperArm at x 1 and Hand at x 3.5 under Robot, and runs a
    /// frame. Only then does it ask Mech to read the file. The built mechanism is then expected at
    /// AnatomyRoot/Robot/Arm, named after mechanismName.
    /// </summary>
    DHMechanism Arm()
    {
        string path = Path.Combine(dataFolder, "arm.xml");
        File.WriteAllText(path, armXml);
        Run("new AnatomyRoot/Robot/Mech",
            "add AnatomyRoot/Robot/Mech DHMechanism",
            "new AnatomyRoot/Robot/UpperArm",
            "set AnatomyRoot/Robot/UpperArm Transform.localPosition 1,0,0",
            "new AnatomyRoot/Robot/Hand",
            "set AnatomyRoot/Robot/Hand Transform.localPosition 3.5,0,0",
            "frames 1",
            "send AnatomyRoot/Robot/Mech ReadMechDataFromXML " + path,
            "frames 2");
        return Get<DHMechanism>("AnatomyRoot/Robot/Arm");
    }

    /// <summary>
    /// Compares by distance rather than by component, and puts both vectors into the failure
    /// message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void AMechanismReadFromXmlPosesItsLinksAndCarriesTheModelPartsWhenAJointMoves()
    {
        if (Isolated()) return;
        DHMechanism arm = Arm();
        Transform elbow = Find("AnatomyRoot/Robot/Arm/Shoulder/Elbow").transform;
        // At zero angles, the shoulder's a of 2 plus the elbow's a of 1 place the elbow at
        // (3,0,0). The slide's d of 0.5 puts it at local z 0.5.
        Near(new Vector3(3f, 0f, 0f), elbow.position);
        Near(new Vector3(0f, 0f, 0.5f), Find("AnatomyRoot/Robot/Arm/Slide").transform.localPosition);

        // A shoulder angle of 90 swings everything from the x axis onto the y axis. The elbow goes
        // to (0,3,0), and UpperArm (1,0,0) and Hand (3.5,0,0) move to (0,1,0) and (0,3.5,0).
        arm.SetQ("Shoulder", 90f);
        Near(new Vector3(0f, 3f, 0f), elbow.position);
        Near(new Vector3(0f, 1f, 0f), Find("AnatomyRoot/Robot/UpperArm").transform.position);
        Near(new Vector3(0f, 3.5f, 0f), Find("AnatomyRoot/Robot/Hand").transform.position);   // carried by the elbow, which rides on the shoulder

        // The elbow turns about the shoulder link's end at (0,2,0), and Hand sits 1.5 beyond it.
        // Another 90 degrees swings that offset from +y to −x, giving (−1.5, 2, 0).
        arm.MoveQ("Elbow", 90f);
        Near(new Vector3(-1.5f, 2f, 0f), Find("AnatomyRoot/Robot/Hand").transform.position);
        // MoveQ adds to the current angle: 90 + 300 = 390, which wraps to 30.
        arm.MoveQ("Shoulder", 300f);
        Assert.Equal(30f, arm.GetQ("Shoulder"), 3);   // rotations wrap to a turn
        // On the prismatic link, q is added to d: 0.5 + 1.5 gives local z 2.
        arm.SetQ("Slide", 1.5f);
        Near(new Vector3(0f, 0f, 2f), Find("AnatomyRoot/Robot/Arm/Slide").transform.localPosition);
        // The shoulder's a of 2 comes first and the rest are 0. Theta stays 0 even though the
        // joint is at 30, so the joint value is kept apart from the parameters.
        Assert.Equal(new Vector4(2f, 0f, 0f, 0f), arm.GetDHParameters("Shoulder"));
    }

    [Fact]
    public void AMechanismHoldsStillWhilePeelingAndIgnoresUnknownLinks()
    {
        if (Isolated()) return;
        DHMechanism arm = Arm();
        // Between OnPeelStart and OnPeelEnd, both SetQ and MoveQ must leave the angles at 0.
        NotificationCenter.DefaultCenter().PostNotification(null, "OnPeelStart");
        arm.SetQ("Shoulder", 45f);
        arm.MoveQ("Elbow", 45f);
        Assert.Equal(0f, arm.GetQ("Shoulder"));
        Assert.Equal(0f, arm.GetQ("Elbow"));
        NotificationCenter.DefaultCenter().PostNotification(null, "OnPeelEnd");
        arm.SetQ("Shoulder", 45f);
        Assert.Equal(45f, arm.GetQ("Shoulder"));

        // An unknown link name leaves GetQ at 0 and logs the name.
        arm.SetQ("Wrist", 10f);
        Assert.Equal(0f, arm.GetQ("Wrist"));
        Assert.Contains("Could not find link by name: Wrist", log);
    }

    // A scene-authored v2 mechanism: a crank driving an idler by a ratio, a shaft copying it, and a wheel it carries.
    void V2Mechanism()
    {
        // The crank has a of 1 and sits at x 1, with Wheel at x 1.5 as its follower. Wheel also
        // gets SceneObject and PositionAndOrientation so its home position can be checked.
        Run("new AnatomyRoot/Model/Mech/Crank",
            "add AnatomyRoot/Model AssetName",
            "set AnatomyRoot/Model AssetName.assetName Model",
            "add AnatomyRoot/Model/Mech DHMechanism_v2",
            "add AnatomyRoot/Model/Mech/Crank DHLink_v2",
            "set AnatomyRoot/Model/Mech/Crank DHLink_v2.a 1",
            "set AnatomyRoot/Model/Mech/Crank Transform.localPosition 1,0,0",
            "new AnatomyRoot/Model/Wheel",
            "set AnatomyRoot/Model/Mech/Crank DHLink_v2.myFollowers #AnatomyRoot/Model/Wheel",
            "set AnatomyRoot/Model/Wheel Transform.localPosition 1.5,0,0",
            "add AnatomyRoot/Model/Wheel PelteTo.SceneObject",
            "add AnatomyRoot/Model/Wheel PelteTo.PositionAndOrientation");
        foreach (string link in new[] { "Idler", "Shaft", "Cam" })
            Run("new AnatomyRoot/Model/Mech/" + link,
                "add AnatomyRoot/Model/Mech/" + link + " DHLink_v2",
                "add AnatomyRoot/Model/Mech/" + link + " DHConstraint",
                "set AnatomyRoot/Model/Mech/" + link + " DHConstraint.inputLink #AnatomyRoot/Model/Mech/Crank:DHLink_v2");
        // Idler keeps the default constraint type with ratio −2, Shaft uses AbsoluteRatio with
        // 0.5, and Cam uses a curve.
        Run("set AnatomyRoot/Model/Mech/Idler DHConstraint.ratio -2",
            "set AnatomyRoot/Model/Mech/Shaft DHConstraint.constraintType AbsoluteRatio",
            "set AnatomyRoot/Model/Mech/Shaft DHConstraint.ratio 0.5",
            "set AnatomyRoot/Model/Mech/Cam DHConstraint.constraintType Curve");
        // Runs from (0,0) to (360,36) with slope 0.1 at both ends, a straight line of crank angle
        // ÷ 10, so a crank of 30 gives 3.
        Get<DHConstraint>("AnatomyRoot/Model/Mech/Cam").movementCurve = new AnimationCurve(new Keyframe(0f, 0f, 0.1f, 0.1f), new Keyframe(360f, 36f, 0.1f, 0.1f));
        Run("wait 1");
    }

    [Fact]
    public void AV2MechanismMovesConstrainedLinksByRatioOrCurveAndItsFollowers()
    {
        if (Isolated()) return;
        V2Mechanism();
        DHMechanism_v2 mech = Get<DHMechanism_v2>("AnatomyRoot/Model/Mech");
        // A crank angle of 30 gives Idler −60, which wraps to 300, Shaft 0.5 × 30 = 15 and Cam 3.
        // The wheel, 1.5 from the pivot, turns 30 degrees with it.
        mech.SetQ("Crank", 30f);
        Assert.Equal(300f, mech.GetQ("Idler"), 3);   // moved by -2 x 30
        Assert.Equal(15f, mech.GetQ("Shaft"), 3);
        Assert.Equal(3f, mech.GetQ("Cam"), 3);
        Transform wheel = Find("AnatomyRoot/Model/Wheel").transform;
        Near(new Vector3(1.5f * Mathf.Cos(30f * Mathf.Deg2Rad), 1.5f * Mathf.Sin(30f * Mathf.Deg2Rad), 0f), wheel.position);
        Near(wheel.localPosition, wheel.GetComponent<PositionAndOrientation>().homePosition);   // its home moved with it

        // With ignoreConstrains on, moving the crank on to 60 must leave Idler at 300.
        mech.ignoreConstrains = true;
        mech.MoveQ("Crank", 30f);
        Assert.Equal(300f, mech.GetQ("Idler"), 3);
        mech.ignoreConstrains = false;
        // Once peeling starts, SetQ to 90 is ignored, so the crank stays at the 60 it reached.
        NotificationCenter.DefaultCenter().PostNotification(null, "OnPeelStart");
        mech.SetQ("Crank", 90f);
        Assert.Equal(60f, mech.GetQ("Crank"), 3);
    }

    [Fact]
    public void TheCrankAndPistonSolverKeepsThePistonOnTheCylinderAxis()
    {
        if (Isolated()) return;
        // A crank (a 1) carrying a rod (a 3) carrying a piston. Each link is pointed at the
        // mechanism explicitly.
        Run("new AnatomyRoot/Engine/Mech/Crank/Rod/Piston",
            "add AnatomyRoot/Engine/Mech DHMechanism_v2");
        foreach (string link in new[] { "Crank", "Crank/Rod", "Crank/Rod/Piston" })
            Run("add AnatomyRoot/Engine/Mech/" + link + " DHLink_v2",
                "set AnatomyRoot/Engine/Mech/" + link + " DHLink_v2.myMechanism #AnatomyRoot/Engine/Mech:DHMechanism_v2");
        // Crank radius 1 and rod length 3 are the numbers the slider-crank check below uses.
        Run("set AnatomyRoot/Engine/Mech/Crank DHLink_v2.a 1",
            "set AnatomyRoot/Engine/Mech/Crank Transform.localPosition 1,0,0",
            "set AnatomyRoot/Engine/Mech/Crank/Rod DHLink_v2.a 3",
            "set AnatomyRoot/Engine/Mech/Crank/Rod Transform.localPosition 3,0,0",
            "add AnatomyRoot/Engine/Mech/Crank DHCrankAndPiston",
            "wait 1");
        DHMechanism_v2 mech = Get<DHMechanism_v2>("AnatomyRoot/Engine/Mech");
        Transform piston = Find("AnatomyRoot/Engine/Mech/Crank/Rod/Piston").transform;
        // The four angles cover all four quadrants of the crank's turn.
        foreach (float angle in new[] { 30f, 120f, 200f, 300f })
        {
            mech.SetQ("Crank", angle);
            float s = Mathf.Sin(angle * Mathf.Deg2Rad);
            // The slider-crank distance is cos θ + √(9 − sin²θ). For θ = 30 that is 0.866 + √8.75
            // ≈ 3.824 along x.
            Near(new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad) + Mathf.Sqrt(9f - s * s), 0f, 0f), piston.position);
            Assert.True(Quaternion.Angle(Quaternion.identity, piston.rotation) < 0.05f);   // and square to it
        }
    }
}
