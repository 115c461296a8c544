/*
 * Holds the torsion differential's shared static state: the current rpm and bias, which raise
 * VariableChange only when a set changes the value, and the targets the controller eases them
 * toward.
 */
using UnityEngine;

public class TorsionDiff_m 
{
	public delegate void EventHandler();

	public static event EventHandler VariableChange;

	static float _bias = 0.5f;
	static float _rpm = 0;

	public static float bias
	{
		get
		{
			return _bias;
		}
		set
		{
			if(value != _bias)
			{
				_bias = value;
				TriggerVaraibleChange();
			}
		}
	}

	public static float rpm
	{
		get
		{
			return _rpm;
		}
		set
		{
			if(value != _rpm)
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}

	public static float desiredRPM;
	public static float desiredBias = 0.5f;

	/// <summary>
	/// Sets target and current together, so the controller's easing has no gap to close and the
	/// bias jumps at once.
	/// </summary>
	public static void SetBiasDirect(float biasToSet)
	{
		desiredBias = biasToSet;

		bias = biasToSet;
	}
	
	private static void TriggerVaraibleChange()
	{
		if(VariableChange != null)
			VariableChange(); 
	}
}
