using UnityEngine;

/// <summary>
/// RPM is for animation, DesiredRPM is for gauge
/// </summary>
public class TwoStroke_m {
	public delegate void EventHandler();
	public static event EventHandler VariableChange;

	private static float _rpm = 0;
	public static float rpm {
		get { return _rpm; }
		set {
			if (value!=_rpm)
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	private static void TriggerVaraibleChange()
	{
		if (VariableChange != null)
			VariableChange();
	}

	public static float desiredRPM;
}
