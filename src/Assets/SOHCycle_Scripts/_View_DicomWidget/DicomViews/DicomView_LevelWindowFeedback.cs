/*
 * Shows luminance and contrast on a label as truncated percentages, refreshed on each image event.
 * With no image loaded, both read 0.
 */
using UnityEngine;

using MelreVan;

public class DicomView_LevelWindowFeedback : MonoBehaviour
{

	UILabel _myLabel;

	void UpdateUI()
	{
		string final = string.Empty;
		int lum = 0;
		int cont = 0;

		if ( DicomController.use.hasDicom ) 
		{
			// A luminance of 0.456 shows as 45, because the cast truncates.
			lum = (int)(DicomController.use.luminance * 100);
			cont = (int)(DicomController.use.contrast * 100);
		}

		final = string.Format(
			"Level: {0}%\nWindow: {1}%",
			lum,
			cont
			);
		
		_myLabel.text = final;
	}
	
	void Start()
	{
		_myLabel = GetComponent<UILabel>();
		DicomController.use.OnImageUpdate += UpdateUI;
		UpdateUI();
	}
	
	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
	}


}
