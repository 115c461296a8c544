/*
 * Shows the current slice over the maximum slice index, plus three header values labelled mode,
 * thickness and position, refreshing on each image event.
 */
using UnityEngine;

using MelreVan;

public class DicomView_TechFeedback : MonoBehaviour
{

	UILabel _myLabel;

	void UpdateUI()
	{
		string final = string.Empty;
		if ( DicomController.use.hasDicom ) 
		{
			int slice = DicomController.use.slice;
			int maxSlice = DicomController.use.maxSliceIndex;

			string modeOfInstance = string.Empty;
			DicomController.use.GetTagString("00080060", out modeOfInstance);

			string thickness = string.Empty;
			DicomController.use.GetTagString("00180050", out thickness);

			string position = string.Empty;
			DicomController.use.GetTagString("00185100", out position);

			final = string.Format("Slice: {0}/{1}\nMode: {2}\nThickness: {3}\nPosition: {4}"
				,			   	slice, maxSlice, modeOfInstance, thickness, position
				);
		}
		
		// Assigned on both branches, so the text empties once the image is gone.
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
