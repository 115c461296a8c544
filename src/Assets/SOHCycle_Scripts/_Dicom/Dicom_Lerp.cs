/*
 * Animates the controller's slice, contrast and luminance from their current values to a target
 * state with an iTween value tween. It then sets the exact target values and removes itself.
 */
using UnityEngine;

namespace MelreVan
{
	public class Dicom_Lerp : MonoBehaviour
	{

		DicomStateData _intialState;
		DicomStateData _finalState;
	
		public void StartLerp( float time, DicomStateData finalState )
		{
			// Removes any other Dicom_Lerp on this object before starting the new animation.
			Dicom_Lerp [] allLerps = GetComponents<Dicom_Lerp>();
			foreach (Dicom_Lerp lerp in allLerps)
			{
				if ( lerp != this ) GameObject.Destroy(lerp);
			}

			_intialState = DicomController.use.GetCurrentState();
			_finalState = finalState;

			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0,
				"to", 1,
				"time", time,
				"easetype", iTween.EaseType.easeInOutQuad,
				"onupdate", "OnTweenUpdate",
				"oncomplete", "SetToFinalState" ));
		}
	
		void OnTweenUpdate( float val )
		{
			// The slice is cast after lerping, so it truncates: going from 10 to 20 at 0.55 gives
			// 15.5, stored as 15.
			DicomController.use.slice = (int)Mathf.Lerp(_intialState.slice, _finalState.slice, val);
			DicomController.use.contrast = Mathf.Lerp(_intialState.contrast, _finalState.contrast, val);
			DicomController.use.luminance = Mathf.Lerp(_intialState.luminance, _finalState.luminance, val);
		}
		
		void SetToFinalState()
		{
			// Sets the exact targets, because the last update step may have left the slice
			// truncated.
			DicomController.use.slice = _finalState.slice;
			DicomController.use.contrast = _finalState.contrast;
			DicomController.use.luminance = _finalState.luminance;
			
			GameObject.Destroy(this);
		}
	}
}
