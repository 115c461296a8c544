/*
 * Holds an object ID and tint color, serializable to XML, with the color stored as text.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class AppearanceData{
	[XmlIgnore]
	public Color color = Color.white;
	public String objectID = String.Empty;
	[Obsolete("Use Object ID Instead")]
	public int frame = -1;

	public AppearanceData()
	{

	}

	public AppearanceData(String iID, Color iColor)
	{
		objectID = iID;
		color = iColor;

	}

	/// <summary>
	/// The XML serializer writes and reads the color through this string, because the Color field
	/// itself is skipped.
	/// </summary>
	[XmlElement("color")]
	public string colorString
	{
		get
		{
			return PelteTo.Utilities.ColorToString(color);
		}
		set
		{
			color = PelteTo.Utilities.StringToColor(value);
		}
	}

	/// <summary>
	/// Only the ID and color carry over, so the copy's frame stays -1.
	/// </summary>
	public AppearanceData Copy()
	{
		return new AppearanceData(this.objectID, this.color);
	}

}
