/*
 * Grows a widget from 100 by 100 to the image size plus a 64-unit margin when an image loads, and
 * shrinks it back when the image unloads. An iTween value from 0 to 1 lerps between a saved start
 * size and final size. _isMinimized records the chosen target, so repeated image events start no
 * new tween. OnTweenEnd sets the exact final size, since each update truncates to ints.
 */
using UnityEngine;

using MelreVan;

public class DicomView_WindowSize : MonoBehaviour
{
	UIWidget _myWidget;
	
	bool _isMinimized = true;

	Vector2 _minSize = new Vector2(100, 100);

	Vector2 _startSize = Vector2.zero;
	Vector2 _finalSize = Vector2.zero;
	float _time = 1f;
	iTween.EaseType _ease = iTween.EaseType.easeInOutExpo;

	void Start()
	{
		_myWidget = GetComponent<UIWidget>();
		DicomController.use.OnImageUpdate += UpdateUI;
		_isMinimized = true;
		SetWidgetSize( _minSize );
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
			if ( _isMinimized )
			{
				// A 512 by 512 image gives a final size of 576 by 576.
				_finalSize = new Vector2( DicomController.use.width + 64,
				                         DicomController.use.height + 64 );
				// Reads the current size, so the tween starts from wherever the widget is rather
				// than from the minimum.
				_startSize = GetWidgetSize();

				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0,
					"to", 1,
					"easetype", _ease,
					"time", _time,
					"onupdate", "OnTweenUpdate",
					"oncomplete", "OnTweenEnd" ));

				_isMinimized = false;
			}
		}
		else
		{
			if ( !_isMinimized )
			{
				_startSize = GetWidgetSize();
				_finalSize = _minSize;

				iTween.ValueTo(gameObject, iTween.Hash(
					"from", 0,
					"to", 1,
					"easetype", _ease,
					"time", _time,
					"onupdate", "OnTweenUpdate",
					"oncomplete", "OnTweenEnd" ));
				
				_isMinimized = true;
			}
		}
	}

	Vector2 GetWidgetSize()
	{
		Vector2 r;
		r.x = _myWidget.width;
		r.y = _myWidget.height;
		return r;
	}

	void SetWidgetSize( Vector2 size )
	{
		_myWidget.width = (int)size.x;
		_myWidget.height = (int)size.y;
	}

	void OnTweenUpdate( float val )
	{
		// Halfway through growing from 100 to 576, the width is 338.
		Vector2 size = Vector2.Lerp(_startSize,  _finalSize, val);
		SetWidgetSize( size );
	}

	void OnTweenEnd()
	{
		SetWidgetSize( _finalSize );
	}
	
}
