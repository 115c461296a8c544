/*
 * Per-object record in a saved scene: tags, labels per language, frame numbers, an explode offset
 * stored as a string, and a challenge difficulty. The GameObject and Transform are cached
 * privately and resolved from goName at runtime. GetGameObject looks the name up in
 * CSModelManager.children, while GetTransform searches the scene with GameObject.Find. The two may
 * therefore resolve differently when a name is missing from one source.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

using PelteTo;

public class CSObjectInfo
{
	/// <summary>
	/// Not serialized; only goName is kept, and the object is found again from it.
	/// </summary>
	private GameObject _gameObject;
	private Transform _transform;
	private string _goName;

	public List<string> tags = new List<string>();

	public class Label
	{
		public string language { get; set; }
		public string label { get; set; }

		public Label()
		{
			language = string.Empty;
			label = string.Empty;
		}

		public Label( string iLanguage, string iLabel )
		{
			language = iLanguage;
			label = iLabel;
		}
	}
	
	public List< Label > labels = new List< Label >();

	/// <summary>
	/// -1 is the value when no frame is assigned.
	/// </summary>
	public int termFrameNumber = -1;
	public string defaulLabel = string.Empty;
	public int descriptionFrameNumber = -1;
	
	
	private Vector3 _explodePos = Vector3.zero;
	public string explodePos{
		get{
			return Utilities.VectorToString( _explodePos );
		}
		set{
			_explodePos = Utilities.StringToVector( value );
		}
	}

	public int challengeDifficulty = 0;


	public Vector3 GetExplodePos()
	{
		return _explodePos;
	}

	public void SetExplodePos( Vector3 pos )
	{
		_explodePos = pos;
	}

	
	public CSObjectInfo(){}
	

	public CSObjectInfo( GameObject obj )
	{
		_gameObject = obj;
		_transform = obj.transform;
		_goName = obj.name;
	}


	public string goName
	{
		get
		{ 
			return _goName;
		}
		set
		{
			_goName = value;
		}
	}
	
	
	/// <summary>
	/// Unity's null check is also true for a destroyed object, so a destroyed cache triggers a new
	/// lookup. A failed TryGetValue sets the cache to null and returns null.
	/// </summary>
	public GameObject GetGameObject()
	{
		if( _gameObject == null )
		{

            if (!CSModelManager.children.TryGetValue(_goName, out _gameObject))
            {
                return null;
            }

            if( _gameObject == null)
				return null;

			_transform = _gameObject.transform;
		}
		
		return _gameObject;
	}
	
	/// <summary>
	/// GameObject.Find returns the first active object with the name. When none is found, this logs
	/// the name and returns null, and a later call searches again.
	/// </summary>
	public Transform GetTransform()
	{
		if( _gameObject == null )
		{
			_gameObject = GameObject.Find( _goName );
            if (_gameObject == null)
            {
                Debug.Log("Could not find object by name: " + _goName);
                return null;
            }

			_transform = _gameObject.transform;
		}
		
		return _transform;
	}
}
