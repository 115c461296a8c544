/*
 * During Awake, creates a new object carrying a DicomController and passes it the two prefabs
 * assigned in the inspector.
 */
using UnityEngine;

#pragma warning disable 169			// Never used warning
#pragma warning disable 414			// Unused private variable


namespace MelreVan
{
	public class Dicom_Initialize : MonoBehaviour
	{
		public GameObject dicomPrefab;
		public GameObject dicomSlicePrefab;

		void Awake()
		{
			GameObject go = new GameObject("_DicomController");
			DicomController controller = go.AddComponent<DicomController>();
			controller.dicomPrefab = dicomPrefab;
			controller.dicomSlicePrefab = dicomSlicePrefab;
		}
	}
}
