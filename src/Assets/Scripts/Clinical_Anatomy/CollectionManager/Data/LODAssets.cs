/*
 * Holds level-of-detail asset data: a plain record pairing a frame number and object name with
 * base and high asset and parent names plus texture name lists, and a component holding two
 * GameObject lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrameAssetMappedData {
	public int frame = -1;
	public string goName = string.Empty;
	public string baseAssetName = string.Empty;
	public string baseParentName = string.Empty;
	public string highAssetName = string.Empty;
	public string highParentName = string.Empty;

    public List<string> lrTexture_diff = new List<string>();
	public List<string> hrTextures_diff = new List<string>();
    public List<string> hrTextures_norm = new List<string>();
    public List<string> hrTextures_spec = new List<string>();
}

public class LODAssets : MonoBehaviour {
    public List<GameObject> LOD0;
    public List<GameObject> LOD1;
}
