using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CollectionMeta contains the setup of a document (the collection contains all data and asset bunldes
/// grouped togehter.
/// </summary>
public class CollectionMeta {
    /// <summary>
    /// name will be used from all object keys
    /// </summary>
    public string collectionName;

    /// <summary>
    /// Data file name
    /// </summary>
    public string dataFileName =  string.Empty;

    /// <summary>
    /// Used for the slide and the exam titles (History Bunny)
    /// </summary>
    public string title = string.Empty;
    /// <summary>
    /// Discription of a file (History Bunny)
    /// </summary>
    public string disc = string.Empty;
    /// <summary>
    /// The catagory of a file (History Bunny)
    /// </summary>
    public string catagory = string.Empty;

    public string thumbString = string.Empty;
    public string thumbStringColor = string.Empty;
    
    public int majorVersion;
    public int dataVersion;
    public int modelVersion;   //currently only for models added (there will be a data version change for data updates)

    //following arer permission relevant
    public bool isPublic;
    public List<CollectionLODAsset> lodAssetBundles = new List<CollectionLODAsset>();
    public List<string> tagList = new List<string>();

    #region Camera
    /// <summary>
    /// this is the objectPOV (how this document is setup to be viewed by default)        
    /// </summary>
    Vector3 _focusPosition = Vector3.zero;
    Quaternion _focusRotation = Quaternion.identity;

    Vector3 _cameraPosition = Vector3.zero;
    Quaternion _cameraRotation = Quaternion.identity;

    //to and from strings (for manifest file)
    public string focusPosition { get { return PelteTo.Utilities.VectorToString(_focusPosition);}
        set{ _focusPosition = PelteTo.Utilities.StringToVector(value);}}
    public string focusRotation { get { return PelteTo.Utilities.QuatToString(_focusRotation);}
        set{ _focusRotation = PelteTo.Utilities.StringToQuat(value);}}

    public string cameraPosition { get { return PelteTo.Utilities.VectorToString(_cameraPosition);}
        set{ _cameraPosition = PelteTo.Utilities.StringToVector(value);}}
    public string cameraRotation { get { return PelteTo.Utilities.QuatToString(_cameraRotation);}
        set{ _cameraRotation = PelteTo.Utilities.StringToQuat(value);}}

    public Vector3 GetFocusPos() {
        return _focusPosition;
    }
    public Vector3 GetCameraPos() {
        return _cameraPosition;
    }
    public Quaternion GetFocusRot() {
        return _focusRotation;
    }
    public Quaternion GetCameraRot() {
        return _cameraRotation;
    }
    #endregion

    //file name only, no paths
    public  string GetCADataFilename() {
        return collectionName + "." + dataVersion + ".csData";
    }
    //file name only, no paths
    public  string GetCAModelFilename(int lod) {
        string fileName = collectionName + "." + modelVersion + "." + lod + ".csmodel";
        return fileName.ToLower();    
    }
}

/// <summary>
/// CollectionLODAssets contains all the path to the lod AssetBundle. This doesn't include the individual
/// gameobject references, which are included in the CAData referance. But YAxis offset is included in the meta data.
/// </summary>
public class CollectionLODAsset {
    public int lodLevel;
    public string rootObjectName = string.Empty;
    public string assetBundleFilename = string.Empty;
}

/// <summary>
/// CollectionDataFile is what gets converted into the CSData file and contains description data for all
/// gameobjects.
/// </summary>
public class CollectionDataFile {

    //this may cause the meta file to be given a new version
    public CollectionMeta collectionMeta = new CollectionMeta();
    //This may not
    public List<CAData> objectData = new List<CAData>();
}
