/*
 * MonoBehaviour with only a public GameObject list and a private int-keyed string dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadCollectionsAndMakeTermList : MonoBehaviour
{
    public List<GameObject> collections = new List<GameObject>();
    Dictionary<int, string> terms = new Dictionary<int, string>();
}
