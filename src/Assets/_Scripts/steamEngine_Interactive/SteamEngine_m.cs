/*
 * Shared static steam engine state: rpm raises VariableChange only when a set changes its value,
 * and desiredRPM is the target SteamEngine_c eases rpm toward.
 */
using UnityEngine;

public class SteamEngine_m 
{
	public delegate void EventHandler();

	public static event EventHandler VariableChange;

	static float _rpm = 0;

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
	
	private static void TriggerVaraibleChange()
	{
		if(VariableChange != null)
			VariableChange(); 
	}
}
