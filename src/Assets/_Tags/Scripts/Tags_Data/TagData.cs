/*
 * A serializable tag group with a name, the scene object IDs that carry it, and a color. For XML
 * the color is ignored directly and written instead as an "r,g,b,a" string through colorString.
 * Copy gives the new object its own ID list, which TagsController relies on to hand out copies
 * that can be edited without touching stored tags.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

using PelteTo;

[Serializable]
public class TagData
{
    public string tagName;
    public List<string> objectIDsWithThisTag = new List<string>();

	[Obsolete("Use likedObjectIDs Instead")]
	public List<int> frameWithThisTag = new List<int>();

    [XmlIgnore]
    public Color color = new Color(0.664f, 0.664f, 0.664f, 1f);
    [XmlElement("color")]
    public string colorString {
        get
        {
            return Utilities.ColorToString( color );
        }
        set
        {
            color = Utilities.StringToColor( value );
        }
    }

    public TagData() { }

    public TagData(string name, List<string> ids, Color iColor)
    {
        tagName = name;
        // Stores the list passed in by reference, not a copy of it.
        objectIDsWithThisTag = ids;
        color = iColor;
    }

    public TagData(string name)
    {
        tagName = name;
    }

    public TagData Copy()
    {
        return new TagData(tagName, new List<string>(objectIDsWithThisTag), color);
    }
}
