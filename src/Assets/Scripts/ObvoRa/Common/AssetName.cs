/*
 * Builds an object ID by joining assetName and a GameObject's name with a tab.
 */
using UnityEngine;

public class AssetName : MonoBehaviour 
{
	public string assetName;
	
	public string GetID(GameObject go)
	{
		return string.Format("{0}\t{1}", assetName, go.name);
	}
}
