/*
 * Builds the fluid, turbine, pump and valve demos and drags each input gauge. It checks link
 * values, fluid scales and particle emission rates against fixed multiples of the gauge value.
 * Most tests then post a slide string and read the restored value from the gauge label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FluidTests : MechanismTest
{
    /// <summary>
    /// Puts a ParticleSystem on a child named after each field and assigns it to that field.
    /// </summary>
    void Particles(string controller, params string[] fields)
    {
        foreach (string field in fields) Child(controller, field, field, "ParticleSystem");
    }

    float ParticleRate(string field)
    {
        // The emission rate of the named child's ParticleSystem.
        return Get<ParticleSystem>(Part + "/" + field).emissionRate;
    }

    [Fact]
    public void HydraulicCylinderGaugePushesThePistonAndShiftsTheFluid()
    {
        if (Isolated()) return;
        Mechanism("HydraulicCyl_c", "HydraulicCyl_v", MechanismXml("Cylinder:PistonLink~,LowerFluidLink~,UpperFluidLink~"));
        // The fluid children are created without assigning any controller field.
        Child("HydraulicCyl_c", null, "HydraulicFluid_Lower");
        Child("HydraulicCyl_c", null, "HydraulicFluid_Upper");
        Run("wait 4");
        DragTo("HydraulicCyl-Input", 40f);
        Run("frames 1");
        // The piston reads three times the gauge fraction (40 → 1.2), and the lower fluid half of
        // that.
        Near(1.2f, Q("PistonLink"));
        Near(0.6f, Q("LowerFluidLink"));
        // The two fluid scales sum to 2: 1.6 below and 0.4 above at a gauge value of 40.
        Near(1.6f, Find(Part + "/HydraulicFluid_Lower").transform.localScale.y);
        Near(0.4f, Find(Part + "/HydraulicFluid_Upper").transform.localScale.y);
        // 0.6 is read as a fraction, shown as 60% and giving a piston of 3 × 0.6 = 1.8.
        Slide("0.6");
        Run("wait 3");
        Assert.Equal("Displace: 60%", Gauge("HydraulicCyl-Input").myLabel.text);
        Near(1.8f, Q("PistonLink"));
    }

    [Fact]
    public void JetTurbineGaugeSpinsBothSpoolsAndBlowsAir()
    {
        if (Isolated()) return;
        Mechanism("JetTurbine_c", "JetTurbine_v", MechanismXml("Turbine:LowSpeedLink,HighSpeedLink"));
        Particles("JetTurbine_c", "airParticles");
        Get<JetTurbine_c>(Part).maxRadius = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 2f));
        Run("wait 4");
        DragTo("JetTurbine-Input", 60f);
        Run("frames 1");
        float low = Q("LowSpeedLink"), high = Q("HighSpeedLink");
        Run("frames 6");
        Near(6f, Turn(low, Q("LowSpeedLink")));   // 100 x thrust degrees a second
        // The high spool turns 2.1 times the low spool: 12.6 against 6 in six frames.
        Near(12.6f, Turn(high, Q("HighSpeedLink")));
        // The emission is three per gauge unit: 60 gives 180.
        Near(180f, ParticleRate("airParticles"));
        Slide("0.25");
        Run("wait 3");
        Assert.Equal("Thrust: 25%", Gauge("JetTurbine-Input").myLabel.text);
    }

    [Fact]
    public void WaterPumpGaugeTurnsTheImpellerAndPumpsWater()
    {
        if (Isolated()) return;
        Mechanism("WaterPump_c", "WaterPump_v", MechanismXml("Pump:RotationLink"));
        Particles("WaterPump_c", "waterIn", "waterSwirl", "waterOut");
        Run("wait 4");
        // The gauge is named plainly "input". A value of 6 gives 60 degrees in six frames and an
        // inflow emission of 50 per unit, 300.
        DragTo("input", 6f);
        Run("wait 3");
        float q = Q("RotationLink");
        Run("frames 6");
        Near(60f, Turn(q, Q("RotationLink")), 0.05f);   // 100 x rpm degrees a second
        Near(300f, ParticleRate("waterIn"), 0.1f);
    }

    [Fact]
    public void TurbochargerGaugeSpinsTheShaftAndTheAirAndExhaustFlows()
    {
        if (Isolated()) return;
        Mechanism("Turbo_c", "Turbo_v", MechanismXml("Turbo:ShaftLink"));
        Particles("Turbo_c", "turbineIn", "turbineSwirl", "turbineOut", "compressorIn", "compressorSwirl", "compressorOut");
        Run("wait 4");
        DragTo("input", 50f);
        Run("wait 3");
        float q = Q("ShaftLink");
        Run("frames 6");
        // The shaft turns backward, -30 degrees in six frames at 50, and both inflows emit five
        // per unit.
        Near(-30f, Turn(q, Q("ShaftLink")), 0.05f);
        Near(250f, ParticleRate("turbineIn"), 0.1f);
        Near(250f, ParticleRate("compressorIn"), 0.1f);
    }

    [Fact]
    public void AngleValveGaugeScrewsTheStemAndSetsTheFlow()
    {
        if (Isolated()) return;
        Mechanism("AngleValve_c", "AngleValve_v", MechanismXml("DHMechanism:TranslationLink~,RotationLink"));
        Particles("AngleValve_c", "water");
        Run("wait 4");
        DragTo("AngleValve-Input", 30f);
        Run("frames 1");
        // The gauge percentage becomes a stem travel of 0.3 for 30 and an emission of 60, two per
        // percent.
        Near(0.3f, Q("TranslationLink"));
        Near(90f, Q("RotationLink"));   // -2.5 turns x 0.3
        Near(60f, ParticleRate("water"));
        Slide("80");
        Run("wait 3");
        Assert.Equal("80% Open", Gauge("AngleValve-Input").myLabel.text);
        Near(0.8f, Q("TranslationLink"));
    }
}
