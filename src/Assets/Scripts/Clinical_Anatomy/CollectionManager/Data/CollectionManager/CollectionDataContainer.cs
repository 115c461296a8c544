using UnityEngine;
using System.Collections.Generic;

//used to easily manage and edit data outside of CollectionManager
public class CollectionDataContainer : MonoBehaviour {
    public CollectionDataFile myData = new CollectionDataFile();
    public List<GameObject> myLODPrefabs = new List<GameObject>();
}
