/*
 * Holds the shifter's shared static state. The rpm and gear setters raise VariableChange only when
 * the value changes, and setting one gear true clears the other without a separate event.
 * desiredRPM is a plain field and raises nothing.
 */
using UnityEngine;

public class TwoSpeedShifter_m {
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

	private static bool _firstGear = false;
	public static bool firstGear {
		get { return _firstGear; }
		set {
			if (value != _firstGear)
			{
				_firstGear = value;
				if (_firstGear)
					_secondGear = false;
				TriggerVaraibleChange();
			}
		}
	}

	private static bool _secondGear = false;
	public static bool secondGear {
		get { return _secondGear; }
		set {
			if (value != _secondGear)
			{
				_secondGear = value;
				if (_secondGear)
					_firstGear = false;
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
