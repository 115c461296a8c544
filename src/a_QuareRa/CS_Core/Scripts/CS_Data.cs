/*
 * Holds one saved scene for XML serialization under the root element "serialized_model_data":
 * skybox and background names, the per-object records, the model list, and the focus and camera
 * poses. Each pose is kept privately as a Unity vector or quaternion and exposed to the serializer
 * as a string property converted through Utilities. Code reads the raw values through the Get
 * methods instead. ClearData resets only the four poses and the object list; the names and
 * multiModels keep their values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

using PelteTo;


[XmlRoot("serialized_model_data")]
public class CSData
{
	public string skyboxName = string.Empty;
	public string vrBackgroundName = string.Empty;
	public List< CSObjectInfo > csObjects = new List< CSObjectInfo >();
    public List<string> multiModels = new List<string>();

	/// <summary>
	/// Private, so XmlSerializer skips it and writes only the string property below; the same
	/// pattern holds for the other three poses.
	/// </summary>
	private Vector3 _focusPosition = Vector3.zero;
	public string focusPosition{
		get{
			return Utilities.VectorToString( _focusPosition );
		}
		set{
			_focusPosition = Utilities.StringToVector( value );
		}
	}

	private Quaternion _focusRotation = Quaternion.identity;
	public string focusRotation{
		get{
			return Utilities.QuatToString( _focusRotation );
		}
		set{
			_focusRotation = Utilities.StringToQuat( value );
		}
	}

	private Vector3 _cameraPosition = Vector3.zero;
	public string cameraPosition{
		get{
			return Utilities.VectorToString( _cameraPosition );
		}
		set{
			_cameraPosition = Utilities.StringToVector( value );
		}
	}

	private Quaternion _cameraRotation = Quaternion.identity;
	public string cameraRotation{
		get{
			return Utilities.QuatToString( _cameraRotation );
		}
		set{
			_cameraRotation = Utilities.StringToQuat( value );
		}
	}

	/// <summary>
	/// Poses go back to the origin and identity rotation, but skyboxName, vrBackgroundName and
	/// multiModels are left as they were.
	/// </summary>
	public void ClearData()
	{
		_focusPosition = Vector3.zero;
		_focusRotation = Quaternion.identity;
		_cameraPosition = Vector3.zero;
		_cameraRotation = Quaternion.identity;
		csObjects.Clear();
	}

	public Vector3 GetCameraPositon()
	{
		return _cameraPosition;
	}
	
	public Quaternion GetCameraRotation()
	{
		return _cameraRotation;
	}

	public Vector3 GetFocusPositon()
	{
		return _focusPosition;
	}
	
	public Quaternion GetFocusRotation()
	{
		return _focusRotation;
	}
}
