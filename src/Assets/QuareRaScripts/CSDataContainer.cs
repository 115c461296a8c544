/*
 * Attaches one CSData to a GameObject as a public field.
 */
using UnityEngine;

public class CSDataContainer : MonoBehaviour
{
	public CSData myData;
}
