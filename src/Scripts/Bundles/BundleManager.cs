using UnityEngine;
using System.Collections.Generic;
using PelteTo;

public class BundleManager : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

[System.Serializable]
public class BundleManifestItem
{
    public string bundleName = string.Empty;
    public string rootObjectName = string.Empty;
    public List<BundleGOLookup> goLookup = new List<BundleGOLookup>();
}

[System.Serializable]
public class BundleGOLookup
{
    //this is a legacy variable that is no longer used
    public int frameNumber = -1;

    public string goName = string.Empty;

    //DEFAULT CONSTRUCTOR
    public BundleGOLookup() { }

    //USE THIS - GO name, etc is required
    public BundleGOLookup(int frame, string name)
    {
        frameNumber = frame;
        goName = name;
    }
}

[System.Serializable]
public class BundleLODMaping
{
    public bool isMapped = false;
    public string lowRezBundle = string.Empty;
    public string highRezBundle = string.Empty;
}
