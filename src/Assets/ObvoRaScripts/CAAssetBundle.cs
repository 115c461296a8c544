/*
 * Serializable metadata for one asset bundle: its name, LOD level, text, and the CAData of each
 * object it contains. It also derives the file name to load, which depends on the running product.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvoRa;
using PelteTo;

[System.Serializable]
public class CAAssetBundle{

    //MetaData
    public string assetBundleName;
    public int lodLevel;
    public string discription;
    public string title;

    //Version
    public int version = 1;// to allow periodic updates to the metadata of the asset bundle
    public string csAssetFileName = string.Empty;
    /// <summary>
    /// ObvoRa joins the bundle name and LOD level, so "skull" at LOD 2 gives "skull_LOD2". QuareRa,
    /// CyberMechanical and CyberMilitaryEngineering use csAssetFileName, and any other product gets
    /// an empty string.
    /// </summary>
    public string filename {
        get{
            if (PelteTo.ProductManager.use.product == PelteTo.ProductManager.Product.ObvoRa) {
                return string.Format ("{0}_LOD{1}", assetBundleName, lodLevel);
            } else if (PelteTo.ProductManager.use.product == ProductManager.Product.QuareRa) {
                return csAssetFileName;
            } else if (PelteTo.ProductManager.use.product == ProductManager.Product.CyberMechanical) {
                return csAssetFileName;
            } else if (PelteTo.ProductManager.use.product == ProductManager.Product.CyberMilitaryEngineering) {
                return csAssetFileName;
            } else {
                return string.Empty;
            }
        }
    }
    [HideInInspector]
    public List<CAData> myObjects = new List<CAData> ();//xmlable
    [HideInInspector]
    public string rootObjectName;
}
