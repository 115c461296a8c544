/*
 * Holds one callout's placement, text, colors and size in a form XmlSerializer can write and read
 * back. Unity vectors, quaternions and colors are marked XmlIgnore and are stored through string
 * properties that convert them with Utilities, so each becomes a text element. A snapshot is
 * filled from a live Callout by the second constructor, duplicated with Copy, tested with Compare
 * and applied onto another instance with SetTo. The obsolete pivot, id, parentFrame and rootScale
 * are still public and are still written to XML.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using PelteTo;
using ObvoRa;

/// <summary>
/// Data CLASS for callouts. Is serializable so that it can be used as the content of a 
/// xml preset.
/// </summary>
[Serializable]
public class CalloutData
{  
    [XmlIgnore] public Vector3 rootPosition {get; set;}
    [XmlIgnore] public Quaternion rootRotation { get; set; }
    [XmlIgnore] public Quaternion labelRotation { get; set; }    
    [XmlIgnore] public Vector3 labelPosition;
    
    [XmlIgnore] public Color fontColor = Color.black;
    /// <summary>
    /// Defaults to white at 75% opacity.
    /// </summary>
    [XmlIgnore] public Color backgroundColor = new Color (1.0f, 1.0f, 1.0f, 0.75f);
    [XmlIgnore] public Color leadColor = Color.black;
    [Obsolete( "Pivot is obolete. The pivot is auto calculated" )]
    public UIWidget.Pivot pivot;
    /// <summary>
    /// Each new instance gets a fresh guid. Reading XML or the Callout constructor then replaces it
    /// with the stored one.
    /// </summary>
    public Guid guid = Guid.NewGuid ();
    public string parentObjectID = String.Empty;
    public string text = String.Empty;
    /// <summary>
    /// Treated as a 0 to 1 fraction. Stylus creation clamps it to that range, and Callout_Scale
    /// lerps between the minimum and maximum callout size with it.
    /// </summary>
    public float size = 0.5f;
    [Obsolete( "ID is obolete, use guid instead" )]
    public int id = -1;
    [Obsolete( "parentFrame is obolete. Use parentObjectID instead" )]
    public int parentFrame = -1;
    
    //****************************************************************************
    // Constructors
    //****************************************************************************
    public CalloutData()
    {

    }

    /// <summary>
    /// Copies the persistent values from a live Callout. pivot and rootScale keep their defaults.
    /// </summary>
    public CalloutData(Callout callout)
    {
        guid = callout.guid;
        parentObjectID = callout.parentID;
        labelPosition = callout.labelPosition;
        labelRotation = callout.labelRotation;
        text = callout.text;
        rootPosition = callout.rootPosition;
        rootRotation = callout.rootRotation;
        fontColor =  callout.fontColor;
        backgroundColor = callout.backgroundColor;
        leadColor = callout.leadColor;
        size = callout.size;
    }  
    
    //****************************************************************************
    // XML & storing
    //****************************************************************************
    [Obsolete( "rootScale is obolete. Use size instead" )]
    [XmlIgnore] public Vector3 rootScale {get; set;}
    
    /// <summary>
    /// XmlSerializer uses the element name for both writing and reading, so renaming any of these
    /// elements changes the stored format. Each getter runs on save and each setter on load,
    /// converting between the string and the ignored Unity value.
    /// </summary>
    [XmlElement("rootPosition")]
    public string positionXml
    {
        get
        {
            return Utilities.VectorToString(rootPosition);
        }
        
        set
        {
            rootPosition = Utilities.StringToVector(value);
        }
    }

    [XmlElement("rootRotation")]
    public string rotationXml
    {
        get
        {
            return Utilities.QuatToString(rootRotation);
        }

        set
        {
            rootRotation = Utilities.StringToQuat(value);
        }
    }
    
    [XmlElement( "rootScale" )]
    [Obsolete( "rootScale is obolete. Use size instead" )]
    public string scaleXml
    {
        get
        {
           return Utilities.VectorToString( rootScale );
        }
        
        set
        {
            rootScale = Utilities.StringToVector( value );
        }
    }
    
    [XmlElement( "labelPostion" )]
    public string labelPositionXml
    {
        get
        {
           return Utilities.VectorToString( labelPosition );
        }
        
        set
        {
            labelPosition = Utilities.StringToVector( value );
        }
    }

    [XmlElement( "labelRotation" )]
    public string labelRotationXml
    {
        get
        {
           return Utilities.QuatToString( labelRotation );
        }
        
        set
        {
            labelRotation = Utilities.StringToQuat( value );
        }
    }

    /// <summary>
    /// Colors take the same route through ColorToString and StringToColor.
    /// </summary>
    [XmlElement( "fontColor" )]
    public string fontColorString
    {
        get
        {
            return Utilities.ColorToString( fontColor );
        }

        set
        {
            fontColor = Utilities.StringToColor( value );
        }
    }

    [XmlElement("backgroundColor")]
    public string bgColorString
    {
        get
        {
            return Utilities.ColorToString( backgroundColor );
        }

        set
        {
            backgroundColor = Utilities.StringToColor( value );
        }
    }

    [XmlElement("leadColor")]
    public string leadColorString
    {
        get
        {
            return Utilities.ColorToString( leadColor );
        }

        set
        {
            leadColor = Utilities.StringToColor( value );
        }
    }

    //****************************************************************************
    // Compare & Copy
    //****************************************************************************
    public bool Compare(CalloutData compareTo)
    {
        // Returns false at the first differing value. Unity's == on Vector3, Quaternion and Color
        // tolerates tiny differences, while text, size and pivot must match exactly. guid, id and
        // parentFrame are not compared, and compareTo must not be null.
        if (parentObjectID != compareTo.parentObjectID)
        {
            return false;
        }
        if ( labelPosition != compareTo.labelPosition )
        {
            return false;
        }
        if ( labelRotation != compareTo.labelRotation )
        {
            return false;
        }
        if ( rootPosition != compareTo.rootPosition )
        {
            return false;
        }
        if ( rootRotation != compareTo.rootRotation )
        {
            return false;
        }
        if ( text != compareTo.text )
        {
            return false;
        }
        // The obsolete pivot and rootScale still count, so two instances that differ only in them
        // are not equal.
        if (pivot != compareTo.pivot)
        {
            return false;
        }
        if ( compareTo.rootScale != rootScale )
        {
            return false;
        }   

        if (compareTo.fontColor != fontColor)
        {
            return false;
        }

        if (compareTo.backgroundColor != backgroundColor)
        {
            return false;
        }

        if (compareTo.leadColor != leadColor)
        {
            return false;
        }

        if (compareTo.size != size)
        {
            return false;
        }
        return true;
    }

    public CalloutData Copy()
    {
        CalloutData returnData = new CalloutData();
        // Keeping the guid means the copy names the same callout rather than a new one.
        returnData.guid = guid;
        returnData.parentObjectID = parentObjectID;
        returnData.labelPosition = labelPosition;
        returnData.labelRotation = labelRotation;
        returnData.text = text;
        returnData.pivot = pivot;
        returnData.rootScale = rootScale;
        returnData.rootPosition = rootPosition;
        returnData.rootRotation = rootRotation;
        returnData.rootScale =rootScale;

        returnData.fontColor = fontColor;
        returnData.backgroundColor = backgroundColor;
        returnData.leadColor = leadColor;
        returnData.size = size;
        
        return returnData;
    }

    public void SetTo(CalloutData cm)
    {
        // When every compared value already matches, all assignments are skipped.
        if ( Compare(cm) ) return;

        // guid and parentObjectID are not assigned, so the target keeps its own identity and
        // parent.
        labelPosition = cm.labelPosition;
        labelRotation = cm.labelRotation;
        rootPosition = cm.rootPosition;
        rootRotation = cm.rootRotation;
        text = cm.text;
        pivot = cm.pivot;
        rootScale = cm.rootScale;    
        fontColor = cm.fontColor;  
        backgroundColor = cm.backgroundColor;
        leadColor = cm.leadColor;
        size = cm.size;
    }
}
