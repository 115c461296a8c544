/*
 * Maps license key type names to numeric IDs and back, using one table filled when the lazy
 * accessor first adds the component to the shared root object. A lookup by name logs an error and
 * returns -1 when the name is missing. A reverse lookup scans the table and returns Unknown when
 * no entry has the ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyTypeIdLookup : SpawnedSingleton 
{
	private static KeyTypeIdLookup _use;
	public static KeyTypeIdLookup use
	{
		get
		{
			// Returns null without caching when the root object doesn't exist yet, so a later call
			// can still create the component.
			if(!_use)
			{
				if(rootGO == null)
					return null;
				
				_use = rootGO.AddComponent<KeyTypeIdLookup>();
				
				// The table must be filled before any lookup, so Init runs right after the
				// component is added.
				_use.Init();
			}
			return _use;
		}
	}	
	
	/// <summary>
	/// Unknown has no table entry, so GetId(Unknown) logs an error and returns -1.
	/// </summary>
	public enum KeyTypeName { 
		Unknown,
		Zenvilin_Trial,
		Zenvilin_OneYear,
		HasExpirationDate_LimitedSeats_HasVR,
		CAStandalone,
		Demo_30Day,
		CAStandalone_Floating,
		CAUser_Eternal,
		CAUser_Expires,
		VREnabled,
		VREnabled_Floating,
		zSpaceEnabled,
		zSpaceEnabled_Floating,
		RegisterOnly,
		Zenvilin_Subscription,
		
		zSpaceEnabled_CS,
		RegisterOnly_CS,
		CSUser_Expires,
		CSStandalone,
		VREnabled_CS
	};
	
	private Dictionary<KeyTypeName, int> LookupTable = new Dictionary<KeyTypeName, int>();
	
	public int GetId(KeyTypeName keyTypeName) {
		if(LookupTable.ContainsKey(keyTypeName))
			return LookupTable[keyTypeName];
		
		Debug.LogError("No KeyTypeId found for KeyTypeName: "+keyTypeName.ToString());
		return -1;
	}
	
	public KeyTypeName GetKeytypeName(int keyID) {
		// Linear scan; the IDs in Init are distinct, so at most one name matches, e.g. 13 gives
		// CAUser_Expires.
		foreach(KeyTypeName keyname in LookupTable.Keys) {
			if(LookupTable[keyname] == keyID)
				return keyname;
		}
		
		return KeyTypeName.Unknown;
	}
	
	public bool IsFloatingKeyType(int keyTypeId) {
		// Only the two expiring user types and the 30-day demo count as non-floating; any other
		// ID, including -1 or an unmapped number, returns true.
		if(keyTypeId == GetId(KeyTypeName.CAUser_Expires)
		   || keyTypeId == GetId(KeyTypeName.CSUser_Expires)
		   || keyTypeId == GetId(KeyTypeName.Demo_30Day))
			return false;
		return true;
	}
	
	void Init()
	{
		// Clearing first keeps Add from throwing on duplicate keys if Init runs again.
		LookupTable.Clear();
		// The IDs skip some numbers, such as 1, 3, 6, 7 and 9, which map back to Unknown.
		LookupTable.Add(KeyTypeName.Zenvilin_Trial, 2);
		LookupTable.Add(KeyTypeName.Zenvilin_OneYear, 4);
		LookupTable.Add(KeyTypeName.HasExpirationDate_LimitedSeats_HasVR, 5);
		LookupTable.Add(KeyTypeName.CAStandalone, 8);
		LookupTable.Add(KeyTypeName.Demo_30Day, 10);
		LookupTable.Add(KeyTypeName.CAStandalone_Floating, 11);
		LookupTable.Add(KeyTypeName.CAUser_Eternal, 12);
		LookupTable.Add(KeyTypeName.CAUser_Expires, 13);
		LookupTable.Add(KeyTypeName.VREnabled, 14);
		LookupTable.Add(KeyTypeName.VREnabled_Floating, 15);
		LookupTable.Add(KeyTypeName.zSpaceEnabled, 16);
		LookupTable.Add(KeyTypeName.zSpaceEnabled_Floating, 17);
		LookupTable.Add(KeyTypeName.RegisterOnly, 18);
		LookupTable.Add(KeyTypeName.Zenvilin_Subscription, 19);
		
		LookupTable.Add(KeyTypeName.zSpaceEnabled_CS, 20);
		LookupTable.Add(KeyTypeName.RegisterOnly_CS, 21);
		LookupTable.Add(KeyTypeName.CSUser_Expires, 22);
		LookupTable.Add(KeyTypeName.CSStandalone, 23);
		LookupTable.Add(KeyTypeName.VREnabled_CS, 24);
	}
}
