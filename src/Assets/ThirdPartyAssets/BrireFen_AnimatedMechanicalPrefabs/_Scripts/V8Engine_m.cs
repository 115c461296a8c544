using System;

// Model: Defines sensitive variables that are shared across the scene.
// Example: A value in agear selector can change the gear ratios as well 
// as other parts where it's used this model.
public class V8Engine_m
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
			if (value != _rpm)
			{
				_rpm = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	static void TriggerVaraibleChange()
	{
		if (VariableChange != null)
		{
			VariableChange();
		}
	}
}
