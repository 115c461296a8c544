/*
 * Holds a 3D callout mark (its label position, its attachment point and normal on a parent object,
 * its colors, picker positions and text) and converts it to CalloutData. Vector and color fields
 * are exposed both as string properties, which convert through Utilities helpers for text storage,
 * and as typed get and set methods for code. The parent object is kept as a name plus a cached
 * GameObject resolved through CSModelManager.children. The class sits outside the TaltaLor
 * namespace.
 */
using System;
using UnityEngine;


using PelteTo;

public class CSMark
{

	private Vector3 _markPosition;
    public String markPosition
    {
        get { return Utilities.VectorToString(_markPosition); }
        set { _markPosition = Utilities.StringToVector(value); }
    }

	private Vector3 _localAttachment;
    public String localAttachment
    {
        get { return Utilities.VectorToString(_localAttachment); }
        set { _localAttachment = Utilities.StringToVector(value); }
    }

	private Vector3 _normalAttachment;
    public String normalAttachment
    {
        get { return Utilities.VectorToString(_normalAttachment); }
        set { _normalAttachment = Utilities.StringToVector(value); }
    }

	public float distanceWhenSet;
	
	public float characterSize;
	
	public string markText;
	
	private string _parentObj;
    private GameObject _parentObjGO;
	private Color _markColor;
    private Vector2 _markColorPickerPos;
    private Color _lineColor;
    private Vector2 _lineColorPickerPos;

    public string parentObj
    {
        get { return _parentObj; }
        set
        {
            _parentObj = value;
            // Only non-null, non-empty names trigger a lookup; an empty name keeps whatever
            // GameObject was cached before.
            if (_parentObj != null && _parentObj.Length > 0)
            {
                CSModelManager.children.TryGetValue(value, out _parentObjGO);
            }  
        }
    }

    public String markColor
    {
        get { return Utilities.ColorToString(_markColor); }
        set { _markColor = Utilities.StringToColor(value); }
    }

    public String markColorPickerPos
    {
        get { return Utilities.Vector2ToString(_markColorPickerPos); }
        set { _markColorPickerPos = Utilities.StringToVector2(value); }
    }

    public String lineColor
    {
        get { return Utilities.ColorToString(_lineColor); }
        set { _lineColor = Utilities.StringToColor(value); }
    }

    public String lineColorPickerPos
    {
        get { return Utilities.Vector2ToString(_lineColorPickerPos); }
        set { _lineColorPickerPos = Utilities.StringToVector2(value); }
    }

	#region other
	public CSMark()
	{
		_markPosition = new Vector3(0,0,0);
		_localAttachment = new Vector3(0,0,0);
		_normalAttachment = new Vector3(0,0,0);
        _parentObj = "";
        _parentObjGO = null;
		_markColor = new Color(1,1,1,1);
        _markColorPickerPos = new Vector2(87.0f, 80.0f);
		_lineColor = new Color(1,1,1,1);
        _lineColorPickerPos = new Vector2(87.0f, 80.0f);
		distanceWhenSet = 0;
		characterSize = 0;
        markText = string.Empty;
	}

    /// <summary>
    /// Copies through the string properties, so each vector and color is turned into text and
    /// parsed back. Assigning parentObj looks the GameObject up again by name rather than sharing
    /// the source mark's cached reference.
    /// </summary>
    public CSMark(CSMark markCopy)
    {
        this.markPosition = markCopy.markPosition;
        this.localAttachment = markCopy.localAttachment;
        this.normalAttachment = markCopy.normalAttachment;
        this.parentObj = markCopy.parentObj;
        this.markColor = markCopy.markColor;
        this.markColorPickerPos = markCopy.markColorPickerPos;
        this.lineColor = markCopy.lineColor;
        this.lineColorPickerPos = markCopy.lineColorPickerPos;
        this.distanceWhenSet = markCopy.distanceWhenSet;
        this.characterSize = markCopy.characterSize;
        this.markText = markCopy.markText;
    }
    #endregion

    #region getter_setter
	public Vector3 getMarkPosition()
	{
		return _markPosition;
	}
	
	public void setMarkPosition(Vector3 pos)
	{
		_markPosition = pos;
	}
	
	public Vector3 getLocalAttachment()
	{
		return _localAttachment;
	}
	
	public void setLocalAttachment(Vector3 attach)
	{
		_localAttachment = attach;
	}
	
	public Vector3 getNormalAttachment()
	{
		return _normalAttachment;
	}
	
	public void setNormalAttachment(Vector3 norm)
	{
		_normalAttachment = norm;
	}
	
	public GameObject getParentObj()
	{
        // Lazy lookup: while the cache is null, as after the default constructor or a lookup that
        // found nothing, each call searches again by the stored name.
        if (_parentObjGO == null) CSModelManager.children.TryGetValue(_parentObj, out _parentObjGO);
		return _parentObjGO;
	}
	
	public void setParentObj(GameObject go)
	{
		_parentObjGO = go;
        // go must not be null, since its name is read; storing the name keeps the string property
        // in step with the cached object.
        _parentObj = go.name;
	}
	
	public Color getMarkColor()
	{
		return _markColor;
	}

	public void setMarkColor(Color c)
	{
		_markColor = c;
	}

    public Vector2 getMarkColorPickerPos()
    {
        return _markColorPickerPos;
    }

    public void setMarkColorPickerPos(Vector2 pos)
    {
        _markColorPickerPos = pos;
    }

	public Color getLineColor()
	{
		return _lineColor;
	}

	public void setLineColor(Color c)
	{
		_lineColor = c;
	}

    public Vector2 getLineColorPickerPos()
    {
        return _lineColorPickerPos;
    }

    public void setLineColorPickerPos(Vector2 pos)
    {
        _lineColorPickerPos = pos;
    }

	#endregion
	/// <summary>
	/// Maps the mark onto CalloutData: the local attachment becomes the root, the mark position
	/// becomes the label position, and Quaternion.LookRotation turns the label to face along the
	/// stored normal. parentObjectID is not filled here; CSPresentationSlide sets it after calling
	/// this.
	/// </summary>
	public CalloutData ConvertToCallout() {
		CalloutData data = new CalloutData();
		
		//localAttachment
		data.rootPosition = _localAttachment;
		
		//labelPosition
		data.labelPosition = _markPosition;
		
		//leadColor
		data.leadColor = _lineColor;
		
		//labelRotation
		data.labelRotation = Quaternion.LookRotation(_normalAttachment);
		
		//backgroundColor
		data.backgroundColor = _markColor;
		
		//text
		data.text = markText;
		
		return data;
	}
}
