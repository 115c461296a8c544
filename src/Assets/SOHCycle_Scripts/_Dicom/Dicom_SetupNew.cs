/*
 * Shows either the open button or the save button, depending on whether the controller holds an
 * image, and updates on each image event.
 */
using UnityEngine;

using MelreVan;

namespace MelreVan
{
	public class Dicom_SetupNew : MonoBehaviour
	{
		public string filenameWithWildcard;
	
		public int minIndex;
		public int maxIndex;
	
		public UIWidget saveBtn;
		public UIWidget openBtn;
	
		UIWidget _myContainer;
		DicomUIPanel _dicomPanel;

		public void ClickOnOpen()
		{
	
		}

		public void ClickOnSave()
		{
	
		}
	
		void Start()
		{
			_myContainer = GetComponent<UIWidget>();
			
			// Outside the editor, the widget is made transparent and the component disabled before
			// it subscribes, so it never reacts to image events.
			if ( !Application.isEditor )
			{
				_myContainer.alpha = 0;
				enabled = false;
				return;
			}
			
			_dicomPanel = GetComponentInParent<DicomUIPanel>();
			
			DicomController.use.OnImageUpdate += UpdateUI;
			UpdateUI();
		}
		
		void OnDestroy()
		{
			DicomController.use.OnImageUpdate -= UpdateUI;
		}
	
		void UpdateUI()
		{
			if ( DicomController.use != null && 
				DicomController.use.hasDicom )
			{
				openBtn.alpha = 0;
				saveBtn.alpha = 1;
			}
			else
			{
				openBtn.alpha = 1;
				saveBtn.alpha = 0;
			}
		}
	}
}
