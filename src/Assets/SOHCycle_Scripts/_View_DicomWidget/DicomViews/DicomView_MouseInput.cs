/*
 * Maps scroll to slice steps of ten per unit, and drag to contrast (vertical) and luminance
 * (horizontal), both scaled by mouseSensitivity.
 */
using UnityEngine;

using MelreVan;

public class DicomView_MouseInput : MonoBehaviour
{

	void OnScroll(float val)
	{
		DicomController.use.slice += (int)(val *10);
	}

	public float mouseSensitivity = 0.0001f;

	void OnDrag(Vector2 delta)
	{
		Vector2 scaledDelta = delta * mouseSensitivity;

		DicomController.use.contrast += scaledDelta.y;
		DicomController.use.luminance += scaledDelta.x;
	}

}
