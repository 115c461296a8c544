/*
 * Holds a camera root pose, a position and a rotation, that serializes to XML as two string
 * elements. The Vector3 and Quaternion fields are excluded from XML and round-trip through the
 * string properties, which convert using the shared Utilities helpers. Copy, Compare and Set work
 * directly on the raw fields.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

[System.Serializable()]
public class CameraRootData
{
    [XmlIgnore] public Vector3 rootPosition = Vector3.zero;
    [XmlIgnore] public Quaternion rootRotation = Quaternion.identity;

    public CameraRootData() { }

    public CameraRootData(Transform t)
    {
        rootPosition = t.position;
        rootRotation = t.rotation;
    }

    public CameraRootData(Vector3 iPos, Quaternion iRot)
    {
        rootPosition = iPos;
        rootRotation = iRot;
    }

    /// <summary>
    /// Deserializing fills rootPosition only through this setter, which parses the element text
    /// back into the field.
    /// </summary>
    [XmlElement("rootPosition")]
    public string positionXml
    {
        get
        {
            return PelteTo.Utilities.VectorToString(rootPosition);
        }
        set
        {
            rootPosition = PelteTo.Utilities.StringToVector(value);
        }
    }

    [XmlElement("rootRotation")]
    public string rotationXml
    {
        get
        {
            return PelteTo.Utilities.QuatToString(rootRotation);
        }
        set
        {
            rootRotation = PelteTo.Utilities.StringToQuat(value);
        }
    }

    /* CameraRootData */
    public CameraRootData Copy()
    {
        return new CameraRootData(rootPosition, rootRotation);
    }

    /// <summary>
    /// Uses Unity's == operators, which compare approximately rather than bit for bit. A null
    /// argument throws before anything is compared.
    /// </summary>
    public bool Compare(CameraRootData compareTo)
    {
        if (compareTo.rootPosition != rootPosition)
            return false;
        if (compareTo.rootRotation != rootRotation)
            return false;

        return true;
    }
    
    public void Set(CameraRootData data)
    {
        rootPosition = data.rootPosition;
        rootRotation = data.rootRotation;
    }
}
