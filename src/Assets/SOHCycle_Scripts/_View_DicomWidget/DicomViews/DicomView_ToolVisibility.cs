/*
 * Keeps a tool widget transparent until an image loads, then fades it in after a half-second
 * delay. Unloading fades it out quickly.
 */
using UnityEngine;

using MelreVan;

public class DicomView_ToolVisibility : MonoBehaviour
{
	bool _isVisible = false;

	UIWidget _myContainer;

	void Start()
	{
		_myContainer = GetComponent<UIWidget>();
		// Alpha zero together with _isVisible false makes the first loaded image trigger the
		// fade-in.
		_myContainer.alpha = 0;
		_isVisible = false;

		DicomController.use.OnImageUpdate += UpdateUI;
		UpdateUI();
	}
	
	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
	}

	void UpdateUI()
	{
		if ( !DicomController.use.hasDicom )
		{
			if ( _isVisible )
			{
				TweenAlpha.Begin( gameObject, 0.1f, 0 );
				_isVisible = false;
			}
		}
		else
		{
			if ( !_isVisible )
			{
				Invoke("FadeIn", 0.5f);
				_isVisible = true;
			}
		}
	}

	void FadeIn()
	{ TweenAlpha.Begin( gameObject, 1, 1 ); }

}
