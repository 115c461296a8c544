/*
 * Fades this prompt out quickly when an image loads and back in over one second when it unloads.
 */
using UnityEngine;

using MelreVan;

public class DicomView_SelectAPlane : MonoBehaviour
{
	/// <summary>
	/// Starts true, so nothing fades until an image is loaded.
	/// </summary>
	bool _isShown = true;

	void Start()
	{
		DicomController.use.OnImageUpdate += UpdateUI;
		UpdateUI();
	}
	
	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
	}
	
	void UpdateUI()
	{
		if ( DicomController.use.hasDicom )
		{
			if ( _isShown )
			{
				TweenAlpha.Begin( gameObject, 0.1f, 0 );
				_isShown = false;
			}
		}
		else
		{
			if ( !_isShown )
			{
				TweenAlpha.Begin( gameObject, 1, 1 );
				_isShown = true;
			}
		}
	}

}
