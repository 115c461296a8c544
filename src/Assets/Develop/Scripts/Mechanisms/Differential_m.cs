/*
 * Static state for the differential: current rpm and bias, each raising VariableChange on a real
 * change, plus desired targets that other code eases the current values toward. Bias starts at
 * 0.5, an even split.
 */
using System;
public class Differential_m {

	public delegate void EventHandler();
	public static event EventHandler VariableChange;

	private static float _rpm;
	public static float desiredRPM = 0.0f;
	
	private static float _bias = 0.5f;
	public static float desiredBias = 0.5f;
	public static float bias {
		get { return _bias;}
		set { if(value != _bias) { _bias = value; TriggerVaraibleChange();} }
	}
	public static float rpm {
		get { return _rpm;}
		set { if(value != _rpm) { _rpm = value; TriggerVaraibleChange();}}
	}

	/// <summary>
	/// Sets target and current together, so the bias jumps at once instead of being eased.
	/// </summary>
	public static void SetBiasDirect (float biasToSet) {
		desiredBias = biasToSet;
		bias = biasToSet;
	}

	private static void TriggerVaraibleChange() {
		if(VariableChange != null)  VariableChange();
	}
}
