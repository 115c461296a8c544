/*
 * Records one model object's name, active flag, opacity and a position offset for a slide, and can
 * add that offset to the object's position data.
 */
using System;
using UnityEngine;

using PelteTo;

namespace TaltaLor{

public class CSObjectState
{
    private Appearance _myAppearance = null;
    private GameObject _myGO;

    private Vector3 _objPosition;
    public String objectPosition
    {
        get { return Utilities.VectorToString(_objPosition); }
        set { _objPosition = Utilities.StringToVector(value); }
    }

    private string _objName;
    public String objName
    {
        get
        {
            // Prefers the live GameObject's current name, and falls back to the stored name when
            // the lookup found nothing.
            if (_myGO == null) return _objName; else return _myGO.name;
        }
        set
        {
            _objName = value;
            CSModelManager.children.TryGetValue(_objName, out _myGO);
        }
    }
    public Boolean isActive;
    public float objectOpacity;

    private OriginalPosition _myOP;

    public CSObjectState()
    {

    }
	
	/// <summary>
	/// go must carry a PositionAndOrientation component; the result is that component's data with
	/// its position shifted by the stored offset.
	/// </summary>
	public PositionAndOrientationData ConvertToPOData(GameObject go)
	{
		PositionAndOrientation orientation = go.GetComponent<PositionAndOrientation>();
		PositionAndOrientationData data = orientation.myData;
		data.position = data.position + _objPosition;
		return data;
	}
}
}
