/*
 * Holds one note's text, position, font and colours, and makes it XML-serializable. The Color and
 * Texture2D fields are hidden from the serializer, and string properties stand in for them,
 * converting through PelteTo.Utilities. SetTo copies content between notes, Copy clones one with
 * the same guid, and Compare checks content equality.
 */
using UnityEngine;
using System;
using PelteTo;
using System.Xml.Serialization;

[Serializable]
public class NoteData
{
    [XmlIgnore]
    public Texture2D backgroundTexture;
    public Guid guid = new Guid();
    public string text = string.Empty;
    public Vector2 viewportPosition = Vector2.zero;
    public int fontSize = 20;
    [XmlIgnore]
    public Color fontColor = Color.black;
    [XmlIgnore]
    public Color backgroundColor = new Color(1, 1, 1, .75f);
    public float optionalWidth = -1;

    [Obsolete("ID is obolete, use guid instead")]
    public int id = -1;

    [XmlElement("fontColor")]
    public string fontColorString {
        get {
            return PelteTo.Utilities.ColorToString(fontColor);
        }
        set{
            fontColor = PelteTo.Utilities.StringToColor(value);
        }
    }

    [XmlElement("backgroundColor")]
    public string bgColorString {
        get{
            return PelteTo.Utilities.ColorToString(backgroundColor);
        }
        set{
            backgroundColor = PelteTo.Utilities.StringToColor(value);
        }
    }

    [XmlElement("backgroundTexture")]
    public string bgTextureString{
        get{
            return PelteTo.Utilities.TextureToString(backgroundTexture);
        }
        set{
            backgroundTexture = PelteTo.Utilities.StringToTexture(value);
        }
    }

    /// <summary>
    /// Leaves guid and id untouched, so the target keeps its own identity while taking the other
    /// note's content.
    /// </summary>
    public void SetTo(NoteData data)
    {
        this.text = data.text;
        this.viewportPosition = data.viewportPosition;
        this.fontSize = data.fontSize;
        this.fontColor = data.fontColor;
        this.backgroundColor = data.backgroundColor;
        this.backgroundTexture = data.backgroundTexture;
        this.optionalWidth = data.optionalWidth;
    }

    public NoteData Copy()
    {
        NoteData d = new NoteData();
        // Set here because SetTo never copies guid.
        d.guid = this.guid;
        d.SetTo(this);

        return d;
    }

    public bool Compare(NoteData data)
    { 
        if(this.text != data.text)
            return false;
        if(this.viewportPosition != data.viewportPosition)
            return false;
        if(this.fontSize != data.fontSize)
            return false;
        if(this.fontColor != data.fontColor)
            return false;
        if(this.backgroundColor != data.backgroundColor)
            return false;
        // Texture2D is a UnityEngine.Object, so this compares which instance is held rather than
        // pixel contents.
        if(this.backgroundTexture != data.backgroundTexture)
            return false;

        return true;
    }
}
