/*
 * Checks the mechanism gauges. It covers when the gauge panel shows, that dragging clamps a gauge
 * to its range and leaves output gauges fixed, and that a posted value reaches only the named
 * gauge. It also checks that a slide's stored string restores the gauges and that strings the
 * mechanism cannot read are ignored.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

public class GaugeTests : MechanismTest
{
    void DCMotor()
    {
        // One mechanism, Motor, with a single rotating link.
        Mechanism("DCMotor_c", "DCMotor_v", MechanismXml("Motor:RotationLink"));
    }

    [Fact]
    public void TheGaugePanelShowsForItsModelHidesOnClearAndNudgesTheGaugeTo15Percent()
    {
        if (Isolated()) return;
        DCMotor();
        Run("frames 2");
        GameObject gauge = Gauge("DCMotor-Input").gameObject;
        Assert.Equal("0.0 [RPM]", Gauge("DCMotor-Input").myLabel.text);
        Run("wait 4");
        Assert.Equal("7.5 [RPM]", Gauge("DCMotor-Input").myLabel.text);

        // Clearing the scene hides the gauge, and a part of another model keeps it hidden. A part
        // of Model, the asset the mechanism sits under, shows it again.
        SceneObjectController.use.ClearScene();
        Assert.False(gauge.activeSelf);
        SceneObjectController.use.AddObjectToActiveList("Other\tBone");
        Assert.False(gauge.activeSelf);

        SceneObjectController.use.ClearScene();
        SceneObjectController.use.AddObjectToActiveList("Model\tPart");
        Assert.True(gauge.activeSelf);
    }

    [Fact]
    public void DraggingAGaugeStaysBetweenItsLimitsAndOutputGaugesCannotBeDragged()
    {
        if (Isolated()) return;
        Mechanism("Clutch_c", "Clutch_v", MechanismXml("Clutch:InputLink,OutputLink,ThrowoutLink~,PressurePlateLink~"));
        Child("Clutch_c", "springPlate", "Springs");
        Run("wait 4");

        Drag("Clutch-Input", 500f);
        Assert.Equal(50f, Gauge("Clutch-Input").value);
        // The track is 116 px, so −29 px is a quarter of the 0–50 range: 50 − 12.5 = 37.5.
        Drag("Clutch-Input", -29f);   // a quarter of the track
        Assert.Equal(37.5f, Gauge("Clutch-Input").value);
        Drag("Clutch-Input", -500f);
        Assert.Equal(0f, Gauge("Clutch-Input").value);
        Run("frames 1");
        Assert.Equal("Input RPM: 0.0", Gauge("Clutch-Input").myLabel.text);
        Assert.Equal(0f, Gauge("Clutch-Input").GetComponent<UISlider>().value);

        Run("wait 5");   // the output settles with the input at 0
        float before = Gauge("output").value;
        // Dragging the output gauge must leave its value where the mechanism put it.
        Drag("output", 58f);
        Assert.Equal(before, Gauge("output").value, 3);

        // a value posted for one gauge leaves the others alone
        NotificationCenter.DefaultCenter().PostNotification(null, "UpdateGaugeImmediate", new CSGauge.Data("Clutch-Clutch", 40f));
        Assert.Equal(40f, Gauge("Clutch-Clutch").value);
        Assert.Equal(0f, Gauge("Clutch-Input").value);
        // The slider runs from 0 to 1 over the gauge's range, so 40 reads as 0.4 on it.
        Assert.Equal(0.4f, Gauge("Clutch-Clutch").GetComponent<UISlider>().value, 3);
    }

    [Fact]
    public void ASlideStoresTheMechanismStateAndRestoresItThroughItsGauges()
    {
        if (Isolated()) return;
        Mechanism("Clutch_c", "Clutch_v", MechanismXml("Clutch:InputLink,OutputLink,ThrowoutLink~,PressurePlateLink~"));
        Child("Clutch_c", "springPlate", "Springs");
        Run("wait 4");
        DragTo("Clutch-Input", 20f);
        DragTo("Clutch-Clutch", 75f);
        Run("wait 2");

        NotificationCenter.DefaultCenter().PostNotification(null, "SubmitVariablesForPresentationSlide");
        Run("get Presenter PresenterController.interactiveVaraibleString");
        // The stored string is read back, from between its quotes, in the log line the get command
        // writes.
        string stored = log.Split('\n').Last(l => l.Contains("interactiveVaraibleString")).Split('"')[1];
        // Tab-separated values, one per gauge.
        string[] values = stored.Split('\t');
        Near(75f, float.Parse(values[0]), 0.1f);   // engaged x 100, then rpm
        Near(20f, float.Parse(values[1]), 0.1f);

        DragTo("Clutch-Input", 0f);
        DragTo("Clutch-Clutch", 0f);
        // Both gauges were dragged to 0 first, so reading 20 and 75 again shows that the slide
        // restored them.
        Slide(stored);
        Run("wait 3");
        Assert.Equal("Input RPM: 20.0", Gauge("Clutch-Input").myLabel.text);
        Assert.Equal("Clutch: 75%", Gauge("Clutch-Clutch").myLabel.text);

        // strings this mechanism cannot read leave its gauges alone
        foreach (string wrong in new[] { "", "50", "a\tb", "1\t2\t3" })
        {
            // An empty string, a single value, two non-numbers and three values must all leave
            // Clutch-Input at 20.
            Slide(wrong);
            Run("wait 1");
            Assert.Equal(20f, Gauge("Clutch-Input").value, 2);
        }
    }
}
