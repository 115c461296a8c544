/*
 * Keeps a static list of touch IDs for each button type, each list starting with one built-in
 * negative ID. The Is methods check whether a touch ID is in the list for a type, and devices add
 * or drop their IDs at run time. Nothing stops one ID from being registered under two types, and
 * such an ID answers true for both.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells which button an NGUI touch ID stands for. The mouse buttons are built in;
/// the stylus, the 3D mouse and the CAVE wand register their own IDs.
/// </summary>
public static class CAButtonType
{
	public enum ButtonType
	{
		primary,
		secondary,
		tertiary
	}

	static List<int> primaryIDs = new List<int>() { -1 };
	static List<int> secondaryIDs = new List<int>() { -2 };
	static List<int> tertiaryIDs = new List<int>() { -3 };

	/// <summary>
	/// Any value other than secondary or tertiary, such as an int cast to the enum, gets the
	/// primary list.
	/// </summary>
	static List<int> IDsFor(ButtonType type)
	{
		if (type == ButtonType.secondary)
			return secondaryIDs;
		if (type == ButtonType.tertiary)
			return tertiaryIDs;
		return primaryIDs;
	}

	public static bool IsButtonType(ButtonType type)
	{
		// Uses the touch ID NGUI reports for the event being handled.
		return IsButtonType(type, UICamera.currentTouchID);
	}

	public static bool IsButtonType(ButtonType type, int touchID)
	{
		return IDsFor(type).Contains(touchID);
	}

	public static bool IsPrimary()
	{
		return IsButtonType(ButtonType.primary);
	}

	public static bool IsPrimary(int touchID)
	{
		return IsButtonType(ButtonType.primary, touchID);
	}

	public static bool IsSecondary()
	{
		return IsButtonType(ButtonType.secondary);
	}

	static void Register(ButtonType type, int touchID)
	{
		// The Contains check keeps each ID once per list, so one Remove in an Unregister method
		// takes it out fully.
		if (!IDsFor(type).Contains(touchID))
			IDsFor(type).Add(touchID);
	}

	public static void RegisterPrimaryButtonID(int touchID) { Register(ButtonType.primary, touchID); }
	public static void RegisterSecondaryButtonID(int touchID) { Register(ButtonType.secondary, touchID); }
	public static void RegisterTertiaryButtonID(int touchID) { Register(ButtonType.tertiary, touchID); }
	public static void UnregisterPrimaryButtonID(int touchID) { primaryIDs.Remove(touchID); }
	public static void UnregisterSecondaryButtonID(int touchID) { secondaryIDs.Remove(touchID); }
	public static void UnregisterTertiaryButtonID(int touchID) { tertiaryIDs.Remove(touchID); }
}
