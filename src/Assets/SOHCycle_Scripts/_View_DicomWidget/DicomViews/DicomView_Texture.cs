/*
 * Copies the controller's pixel array into a Texture2D shown by a UITexture on each image event,
 * and hides the texture when nothing is loaded. The texture is created at the first image and
 * resized when the dimensions change. Apply uploads the pixels after SetPixels.
 */
using UnityEngine;

namespace MelreVan
{
	public class DicomView_Texture : MonoBehaviour
	{
		UITexture _myUITexture;
		
		void Start()
		{
			_myUITexture = GetComponent<UITexture>();
			DicomController.use.OnImageUpdate += HandleOnImageUpdate;
			HandleOnImageUpdate();
		}
		
		void OnDestroy()
		{
			DicomController.use.OnImageUpdate -= HandleOnImageUpdate;
		}

		Texture2D image;
		void HandleOnImageUpdate ()
		{
			if ( !DicomController.use.hasDicom )
			{
				_myUITexture.enabled = false;
				return;
			}
			
			if (image == null) 
			{
				image = new Texture2D(DicomController.use.width,
				                      DicomController.use.height, TextureFormat.RGB24, false);
				_myUITexture.mainTexture = image;
			}
			else if ( DicomController.use.width != image.width || DicomController.use.height != image.height )
			{
				image.Resize(DicomController.use.width,
				             DicomController.use.height);
			}
			// The pixels must hold width times height colors for SetPixels to accept them.
			image.SetPixels(DicomController.use.pixels);
			image.Apply();

			_myUITexture.enabled = true;
		}
	}
}
