/*
 * Turns Unity values (vectors, quaternions, rects, rect offsets, colors, textures, pixel arrays)
 * into strings and back, writes values to XML strings and files and reads them back, converts
 * points and rotations between local and world space, and answers scene queries such as mesh
 * bounds centers, closest collider points and camera rays. The methods share no state, and most do
 * not call each other. SerializeToFile builds on Serialize, and DeserializeFromFile builds on
 * Deserialize. Many helpers come in string pairs meant as inverses, so a change to the separator,
 * component order or culture on one side must be made on the other too.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using CielaSpike;
using UnityEngine;

namespace PelteTo
{

public static class Utilities  {

    /// <summary>
    /// Parses "x,y,z" with invariant culture, so '.' is the decimal separator on every locale; for
    /// example "1.5,0,-2" gives (1.5, 0, -2). Fewer than three parts throws
    /// IndexOutOfRangeException, and parts beyond the third are ignored. Reads what VectorToString
    /// writes.
    /// </summary>
    public static Vector3 StringToVector(this string str)
    {
        Vector3 vec = Vector3.zero;
        string[] parts = str.Split(',');
        vec.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
        vec.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
        vec.z = float.Parse(parts[2], CultureInfo.InvariantCulture);
        return vec;
    }

    /// <summary>
    /// Same format as StringToVector with two parts; reads what Vector2ToString writes.
    /// </summary>
    public static Vector2 StringToVector2(string str)
    {
        Vector2 vec = Vector2.zero;
        string[] parts = str.Split(',');
        vec.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
        vec.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
        return vec;
    }

    /// <summary>
    /// Expects x,y,z,w in that order, matching QuatToString; the components are assigned as given
    /// and are not normalized.
    /// </summary>
    public static Quaternion StringToQuat(this string str)
    {
        Quaternion q = Quaternion.identity;
        string[] parts = str.Split(',');
        q.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
        q.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
        q.z = float.Parse(parts[2], CultureInfo.InvariantCulture);
        q.w = float.Parse(parts[3], CultureInfo.InvariantCulture);
        return q;
    }

    /// <summary>
    /// Commas with no spaces, in invariant culture, so StringToVector reads it back on any machine
    /// locale.
    /// </summary>
    public static string VectorToString(this Vector3 vec)
    {
        string str = vec.x.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += vec.y.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += vec.z.ToString(CultureInfo.InvariantCulture);
        return str;
    }

    public static string Vector2ToString( Vector2 vec)
    {
        string str = vec.x.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += vec.y.ToString(CultureInfo.InvariantCulture);
        return str;
    }

    public static string QuatToString(this Quaternion quat)
    {
        string str = quat.x.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += quat.y.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += quat.z.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += quat.w.ToString(CultureInfo.InvariantCulture);
        return str;
    }

    /// <summary>
    /// Order is x,y,width,height, which StringToRect reads back in the same order.
    /// </summary>
    public static string RectToString(Rect rect)
    {
        string str = rect.x.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += rect.y.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += rect.width.ToString(CultureInfo.InvariantCulture);
        str += ",";
        str += rect.height.ToString(CultureInfo.InvariantCulture);
        return str;
    }

    public static Rect StringToRect(string str)
    {
        Rect rect = new Rect(0,0,0,0);
        string[] parts = str.Split(',');
        rect.x = float.Parse(parts[0], CultureInfo.InvariantCulture);
        rect.y = float.Parse(parts[1], CultureInfo.InvariantCulture);
        rect.width = float.Parse(parts[2], CultureInfo.InvariantCulture);
        rect.height = float.Parse(parts[3], CultureInfo.InvariantCulture);
        return rect;
    }

    /// <summary>
    /// Order is left,right,top,bottom, the order StringToOffsetRect assigns them in.
    /// </summary>
    public static string OffsetRectToString(RectOffset rect)
    {
        string str = rect.left.ToString();
        str += ",";
        str += rect.right.ToString();
        str += ",";
        str += rect.top.ToString();
        str += ",";
        str += rect.bottom.ToString();
        return str;
    }

    public static RectOffset StringToOffsetRect(string str)
    {
        RectOffset rect = new RectOffset(0,0,0,0);
        string[] parts = str.Split(',');
        rect.left = int.Parse(parts[0]);
        rect.right = int.Parse(parts[1]);
        rect.top = int.Parse(parts[2]);
        rect.bottom = int.Parse(parts[3]);
        return rect;
    }
    /// <summary>
    /// Writes r,g,b,a as 0–1 floats in that order for StringToColor to read back.
    /// </summary>
    public static string ColorToString( Color color)
        {
            string str = color.r.ToString();
            str += ",";
            str += color.g.ToString();
            str += ",";
            str += color.b.ToString();
            str += ",";
            str += color.a.ToString();
            return str;
        }

        /// <summary>
        /// Starts from white, but all four channels are overwritten, so the string must have four
        /// parts.
        /// </summary>
        public static Color StringToColor(string str)
        {
            Color c = Color.white;
            string[] parts = str.Split(',');
            c.r = float.Parse(parts[0]);
            c.g = float.Parse(parts[1]);
            c.b = float.Parse(parts[2]);
            c.a = float.Parse(parts[3]);
            return c;
        }

    /// <summary>
    /// A null texture yields null rather than an exception; otherwise the PNG-encoded bytes are
    /// returned as Base64.
    /// </summary>
    public static string TextureToString(Texture2D tex)
    {
        if(tex == null)
        {
            return null;
        }
        byte[] byteTexture = tex.EncodeToPNG();
        string text = Convert.ToBase64String(byteTexture);
        return text;
    }

    /// <summary>
    /// The 4x4 size only makes a texture to load into; LoadImage replaces it with the size of the
    /// decoded image.
    /// </summary>
    public static Texture2D StringToTexture(string str)
    {
            byte[] b = Convert.FromBase64String(str);
            Texture2D tex = new Texture2D(4,4);
            tex.LoadImage(b);
            return tex;
        }
        
    /// <summary>
    /// Screen coordinates start at the bottom-left and GUI coordinates at the top-left, so y is
    /// flipped: on a 1080-pixel-high screen a mouse y of 100 becomes 980.
    /// </summary>
    public static Vector2 MouseInGUICoordinates()
    {
        return new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y));
    }

    public static bool MouseInGuiRect(Rect guiRect)
    {
        return guiRect.Contains(new Vector2(Input.mousePosition.x, (Screen.height - Input.mousePosition.y)));
    }

    /// <summary>
    /// Each color becomes one integer: its r,g,b,a channels are scaled by 255 and truncated to
    /// bytes, then read as an Int32 in the machine's byte order. On a little-endian machine, opaque
    /// red (1,0,0,1) gives bytes 255,0,0,255 and the value -16776961. Values are separated by
    /// single spaces, and the trailing space is trimmed, so an empty array gives an empty string.
    /// </summary>
    public static string PixelsToString( Color[] pixels )
    {
        string colorString = string.Empty;

        foreach(Color color in pixels)
        {
            byte[] colorBytes = new byte[4];
            for(int i = 0; i < 4; i ++)
            {
                colorBytes[ i ] = (byte)(255 * color[ i ]);
            }
            int val = BitConverter.ToInt32(colorBytes, 0 );
            colorString += val.ToString();
            colorString += " ";
        }

        colorString = colorString.TrimEnd();
        return colorString;
    }

    /// <summary>
    /// Returns true at the first character that falls in any of the four ranges below; an empty
    /// string returns false.
    /// </summary>
    public static bool ContainsArabicLetters( string text )
    {
        foreach (char c in text.ToCharArray())
        {
            // arabic letters.
            if (c >= 0x600 && c <= 0x6ff)
            return true;
            // arabic supplement
            if (c >= 0x750 && c <= 0x77f)
            return true;
            // arabic presentation forms-A
            if (c >= 0xfb50 && c <= 0xfc3f)
            return true;
            // arabic presentation forms-b
            if (c >= 0xfe70 && c <= 0xfefc)
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Rebuilds the string without any '\0' characters, then trims leading and trailing whitespace
    /// and line breaks; no other change is made to the text.
    /// </summary>
    public static string CheckAndFixArabicString( string original )
    {
        string fixedString = original;
        char[] textChars = original.ToCharArray();

        fixedString = string.Empty;
        for(int i = 0; i < textChars.Length; i++ )
        {
            if( textChars[ i ] != '\0' )
            {
                fixedString += textChars[ i ].ToString();
            }
        }
        fixedString = fixedString.Trim();

        fixedString = fixedString.TrimEnd('\r', '\n');
        fixedString = fixedString.TrimStart('\r', '\n');

        return fixedString;
    }

    /// <summary>
    /// Takes the center of the mesh's local bounds and transforms it into world space. An object
    /// without a MeshFilter returns Vector3.zero, which looks the same as a real center at the
    /// origin.
    /// </summary>
    public static Vector3 GetBarrycenter( GameObject go )
    {
        MeshFilter meshFilter = go.GetComponent<MeshFilter>();
        if( meshFilter == null ) return Vector3.zero;
        Vector3 meshLocalCenter = meshFilter.mesh.bounds.center;
        return go.transform.TransformPoint( meshLocalCenter );
    }

	/// <summary>
	/// Grows one world-space axis-aligned box over the objects: the first object with a MeshFilter
	/// sets it, and each later one widens it axis by axis. Only the min and max corners of each
	/// local box are transformed, so under rotation the box may not enclose the whole mesh. For
	/// example, A spanning x 0..2 and B spanning x 4..6 give x 0..6 and a center x of 3. With no
	/// meshes, the result is Vector3.zero.
	/// </summary>
	public static Vector3 GetBarrycenter( List<GameObject> gos )
	{
		Bounds bounds = new Bounds( Vector3.zero, Vector3.zero );
		// Keeps the starting zero-size box at the origin from being merged into the result.
		bool haveStarted = false;
		foreach(GameObject go in gos)
		{
			MeshFilter meshFilter = go.GetComponent<MeshFilter>();
			if( meshFilter == null ) continue;

			Vector3 maxPoint = go.transform.TransformPoint( meshFilter.mesh.bounds.max );
			Vector3 minPoint = go.transform.TransformPoint( meshFilter.mesh.bounds.min );

			if(!haveStarted )
			{
				bounds.SetMinMax( minPoint, maxPoint );
				haveStarted = true;
			}
			else
			{
				Vector3 max = bounds.max;
				Vector3 min = bounds.min;
				for( int i = 0; i < 3; ++i )
				{
					max[ i ] = Mathf.Max ( max[ i ], maxPoint[ i ]);
					min[ i ] = Mathf.Min ( min[ i ], minPoint[ i ]);
				}
				bounds.SetMinMax( min, max );
			}
		}
		return bounds.center;
	}

    /// <summary>
    /// Each run of one or more characters that the platform rejects in file names becomes a single
    /// underscore, so "a//b" gives "a_b". The invalid set comes from Path.GetInvalidFileNameChars
    /// and differs by platform.
    /// </summary>
    public static string MakeValidFileName(string name)
    {
        string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
		string invalidReStr = string.Format(@"[{0}]+", invalidChars);
		return Regex.Replace(name, invalidReStr, "_");
    }

    /// <summary>
    /// The writer is flushed so its bytes reach the memory stream, and the position is reset so
    /// readers start at the beginning. The writer is not disposed because disposing it would close
    /// the stream. The caller owns the returned stream.
    /// </summary>
    public static Stream GenerateStreamFromString(string s)
    {
        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        writer.Write(s);
        writer.Flush();
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// A null value returns null. Otherwise the output is indented and keeps the XML declaration.
    /// </summary>
    public static string Serialize<T>(T value)
    {
        if (value == null)
        {
            return null;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(T));

        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = new UnicodeEncoding(false, false);
        settings.Indent = true;
        settings.OmitXmlDeclaration = false;

        using (StringWriter textWriter = new StringWriter())
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
            {
                serializer.Serialize(xmlWriter, value);
            }
            return textWriter.ToString();
        }
    }

    /// <summary>
    /// Null or empty input returns default(T). Setting XmlResolver to null stops the reader from
    /// fetching external resources. Deserialization errors are logged and also give default(T), so
    /// callers cannot tell bad XML from empty input.
    /// </summary>
    public static T Deserialize<T>(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return default(T);
        }

        XmlSerializer serializer = new XmlSerializer(typeof(T));

        XmlReaderSettings settings = new XmlReaderSettings();
        settings.XmlResolver = null;

        using (StringReader textReader = new StringReader(xml))
        {
            using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
            {
                try
                {
                    return (T)serializer.Deserialize(xmlReader);
                }
                catch(Exception e)
                {
                    Debug.LogError("Exception caught: "+e.Message);
                }
                return default(T);
            }
        }
    }

    //sericalize data and save to fileWithPath
    public static void SerializeToFile<T>(T data, string fileWithPath)
    {
        // Missing directories are created, any existing file is overwritten, and a line break
        // follows the XML. Null data serializes to null, which leaves just a line break in the
        // file.
        string saveString = Serialize<T>( data );
        string savePath = Path.GetDirectoryName( fileWithPath );
        
        if(!Directory.Exists(savePath))
        {
            Directory.CreateDirectory( savePath );
        }

        using( StreamWriter writer = new StreamWriter( fileWithPath ) )
        {
            writer.WriteLine( saveString );
        }
    }

    //returns data type T deserialized from fileWithPath
    public static T DeserializeFromFile<T>(string fileWithPath)
    {
        // A missing file throws from File.ReadAllText, while malformed XML is logged by
        // Deserialize and gives default(T).
        string fileText = File.ReadAllText(fileWithPath);
        return Deserialize<T>(fileText);
    }

    /// <summary>
    /// Point conversion uses the reference's position, rotation and scale; MakeVectorGlobal is its
    /// inverse.
    /// </summary>
    public static Vector3 MakeVectorLocal(Vector3 v, Transform reference)
    {
        return reference.InverseTransformPoint( v );
    }

    /// <summary>
    /// Multiplying by the inverse rotation on the left expresses q relative to the reference;
    /// MakeQuaternionGlobal undoes this. Position and scale play no part.
    /// </summary>
    public static Quaternion MakeQuaternionLocal(Quaternion q, Transform reference)
    {
        return Quaternion.Inverse( reference.rotation ) * q;
    }

    public static Vector3 MakeVectorGlobal(Vector3 v, Transform reference)
    {
        return reference.TransformPoint( v );
    }

    public static Quaternion MakeQuaternionGlobal(Quaternion q, Transform reference)
    {
        return reference.rotation * q;
    }

/// <summary>
/// Stops at the first element node, which is the document root, and reads no further; the
/// declaration, comments and whitespace are passed over because they are not elements. With no
/// element, the result is an empty string. Malformed text before the first element throws
/// XmlException.
/// </summary>
public static string GetXMLRootNodeNameForXMLString(string xmlString)
{
    string rootNodeName= string.Empty;
    XmlReaderSettings settings = new XmlReaderSettings();
    settings.XmlResolver = null;
    using (var stringReader = new StringReader(xmlString))
    using (var xmlReader = XmlReader.Create(stringReader, settings))
    {
        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                rootNodeName = xmlReader.Name;
                break;
            }
        }
    }
    return rootNodeName;
}

/// <summary>
/// The caller supplies and owns the MD5 instance; the result is 32 lowercase hex characters for
/// MD5's 16 bytes.
/// </summary>
public static string GetMd5Hash(MD5 md5Hash, string input)
{
    // Convert the input string to a byte array and compute the hash. 
    byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

    // Create a new Stringbuilder to collect the bytes
    // and create a string.
    StringBuilder sBuilder = new StringBuilder();

    // Loop through each byte of the hashed data 
    // and format each one as a hexadecimal string.
    for (int i = 0; i < data.Length; i++)
    {
        // "x2" pads to two digits, so the byte 0x0A becomes "0a" rather than "a" and every byte
        // takes exactly two characters.
        sBuilder.Append(data[i].ToString("x2"));
    }

    // Return the hexadecimal string.
    return sBuilder.ToString();
}

/// <summary>
/// Maps 0–255 to 0–1, so 128 gives about 0.502. Values are not clamped, so 300 gives about 1.176.
/// </summary>
public static Color ColorFromInts(int r, int g, int b, int a)
{
    return new Color(r/255f, g/255f, b/255f, a/255f );
}

/// <summary>
/// Alpha is left to the three-argument Color constructor, which sets it to 1.
/// </summary>
public static Color ColorFromInts(int r, int g, int b)
{
    return new Color(r/255f, g/255f, b/255f);
}

/// <summary>
/// Returns the rotation of `to` in the frame of `from`, so from.rotation multiplied by the result
/// equals to.rotation.
/// </summary>
public static Quaternion GetRelativeRotation(Transform from, Transform to)
{
    return Quaternion.Inverse(from.rotation) * to.rotation;
}

/// <summary>
/// The result is in `from`'s local space, so `from`'s scale affects it as well as its position and
/// rotation.
/// </summary>
public static Vector3 GetRelativePosition(Transform from, Transform to)
{
    return from.InverseTransformPoint(to.position);
}

/// <summary>
/// Only the ASCII digits 0–9 count; digits from other scripts return false.
/// </summary>
public static bool ContainsNumber(string stringToCheck)
{
    if( stringToCheck.Contains("0") ) return true;
    if( stringToCheck.Contains("1") ) return true;
    if( stringToCheck.Contains("2") ) return true;
    if( stringToCheck.Contains("3") ) return true;
    if( stringToCheck.Contains("4") ) return true;
    if( stringToCheck.Contains("5") ) return true;
    if( stringToCheck.Contains("6") ) return true;
    if( stringToCheck.Contains("7") ) return true;
    if( stringToCheck.Contains("8") ) return true;
    if( stringToCheck.Contains("9") ) return true;
    return false;
}

/// <summary>
/// One line per matrix row with values separated by ", " in the current culture's number format;
/// every row, including the last, ends with '\n'.
/// </summary>
public static string MatrixToString( Matrix4x4 mat )
{
    string matrixString = string.Empty;
    for( int i = 0; i < 4; i++ )
    {
        Vector4 v = mat.GetRow( i );
        string row = string.Format( "{0}, {1}, {2}, {3}\n", v[ 0 ], v[ 1 ], v[ 2 ], v[ 3 ] );
        matrixString += row;
    }
    return matrixString;
}

/// <summary>
/// pixelPos is in screen pixels from the bottom-left. The ray starts at the camera's position and
/// passes through the point under the pixel on the near clip plane.
/// </summary>
public static Ray RayFromCamera(Camera cam, Vector2 pixelPos)
{
    Vector3 screenSpacePos = new Vector3(pixelPos.x, pixelPos.y, cam.nearClipPlane);

    Vector3 worldSpacePos = cam.ScreenToWorldPoint(screenSpacePos);

    Vector3 worldSpaceTarget = cam.transform.position;

    Vector3 direction = worldSpacePos - worldSpaceTarget;

    Ray r = new Ray(worldSpaceTarget, direction);

    return r;
}

/// <summary>
/// Searches every Renderer in the loaded scenes on each call, so the cost grows with scene size.
/// Renderers not visible to any camera, or without a Collider on the same GameObject, are skipped.
/// Distance is measured to the collider's axis-aligned bounds, not its surface, and a point inside
/// the bounds gives itself at distance 0. If nothing qualifies, the result is Vector3.zero.
/// </summary>
public static Vector3 GetClosetsPointOnAllObjects(Vector3 PointToCheck)
{
    Vector3 closetsPoint = Vector3.zero;
    float closestDistance = float.PositiveInfinity;

    Renderer[] objs = (Renderer[])Object.FindObjectsOfType(typeof(Renderer));
    
    foreach(Renderer r in objs)
    {
        if(!r.isVisible )
        {
            continue;
        }

        Collider col = r.GetComponent<Collider>();

        if( col == null )
                continue;

        Vector3 thisPoint = col.ClosestPointOnBounds( PointToCheck );
        float d = Vector3.Distance( thisPoint, PointToCheck );

        if( d < closestDistance )
        {
            closetsPoint = thisPoint;
            closestDistance = d;
        }
    }

    return closetsPoint;
    }
    
    /// <summary>
    /// Only BoxCollider components on obj and its children are switched; other collider types are
    /// left as they are.
    /// </summary>
    public static void SetCollidersEnabled( GameObject obj, bool on )
	{
	    BoxCollider[] cols = obj.GetComponentsInChildren<BoxCollider>();
	
	    foreach(BoxCollider col in cols)
	    {
	        col.enabled = on;
	    }
	}
}

} //end namespace
