/*
 * Holds flex and steering as static values shared by the view and controller, raising
 * VariableChange whenever a setter receives a different value.
 */
using UnityEngine;

public class DoubleWishbone_m  {
	
	// variables
	private static float _flex = 0;
	private static float _steering;

	// event delegate
	public delegate void EventHandler();
	
	// event definition
	public static event EventHandler VariableChange;
	
	public static float flex
	{
		get {return _flex;}
		set
		{
			if (value != _flex)
			{
				_flex = value;
				TriggerVaraibleChange();
			}
		}
	}
	
	public static float steering
	{
		get {return _steering;}
		set
		{
			if (value !=_steering)
			{
				_steering = value;
				TriggerVaraibleChange();
			}
		}
	}

	/// <summary>
	/// Skips the call when nothing is subscribed.
	/// </summary>
	private static void TriggerVaraibleChange()
	{
		if (VariableChange != null)
		{
			VariableChange();
		}
	}
}
