/*
 * Exposes a path pattern and an index range in the inspector, plus a public TriggerLoad method.
 */
using UnityEngine;
using MelreVan;

public class Dicom_TestLoad : MonoBehaviour {

	public string pathWithWildcard;
	public int minIndex;
	public int maxIndex;
	public void TriggerLoad(){
	}
}
