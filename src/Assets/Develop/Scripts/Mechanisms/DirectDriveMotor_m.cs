/*
 * Static motor state. Setting rpm raises VariableChange only when the new value differs;
 * desiredRPM is a plain field that controllers ease rpm toward.
 */
using System;
public class DirectDriveMotor_m {

	public delegate void EventHandler();
	public static event EventHandler VariableChange;
	
	private static float _rpm = 0;
	public static float rpm {
		get { return _rpm;}
		set { if(value != _rpm) { _rpm = value; TriggerVaraibleChange();} }
	}

	public static float desiredRPM = 0.0f;

	private static void TriggerVaraibleChange() {
		if(VariableChange != null)  VariableChange();
	}
}
