using UnityEngine;
using PelteTo;

public class ZenvilinManager : SpawnedSingleton {

	private static ZenvilinManager _use;
	
	public bool setToZenvilin;
	
	public static ZenvilinManager use
	{
		get
		{
			if(!_use)
			{
				if(SpawnedSingleton.rootGO == null)
				{//yikes, we must be shutting down, so just return null
					return null;
				}
				_use = rootGO.AddComponent<ZenvilinManager>();
			}
			return _use;
		}
	}
	
	public static bool isZenvilin
	{
		get{return ZenvilinManager.use.setToZenvilin;}
		set{ZenvilinManager.use.setToZenvilin = value;}
	}
	
	void Awake()
	{
		_use = this;	
	}
	
	
	// Use this for initialization
	void Start () 
	{
		if(setToZenvilin)
			Debug.Log("Zenvilin Version");
	}
	
}
