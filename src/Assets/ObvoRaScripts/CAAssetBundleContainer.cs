using UnityEngine;
using ObvoRa;
using PelteTo;
//note XMLable is required for Assets that will be loaded at runtime, to maintain order to objects when loading CADataXML from file.
public class CAAssetBundleContainer : MonoBehaviour {
	public CAAssetBundle myData;//xmlable
	public bool hasZenvilin;

	public void UpdateMyData ()
	{
		myData.myObjects.Clear ();
		CADataContainer[] CADataContainer = GetComponentsInChildren<CADataContainer> ();
		foreach (CADataContainer c in CADataContainer) {
			CAData toBeAdded = c.myData;
			toBeAdded.goName = c.gameObject.name;
			myData.myObjects.Add (toBeAdded);
		}
		myData.rootObjectName = gameObject.name;
	}
}
