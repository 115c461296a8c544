/*
 * Defines a component whose Start and Update have no body.
 */
using UnityEngine;

using MelreVan;

public class DicomView_ShowInfoBtn : MonoBehaviour
{

	void Start()
	{
	}
	
	void Update()
	{
	}
}
