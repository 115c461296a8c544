/*
 * Turns this object into a handle that resizes a target widget as a square by horizontal drag. The
 * handle fades in while an image is loaded and out otherwise, and its child sprites are tinted for
 * hover and press. Press wins over hover when the color is picked, and on release the color
 * depends on whether the pointer still hovers over the handle.
 */
using UnityEngine;

using MelreVan;

public class DicomView_ResizeHandle : MonoBehaviour
{
	public UIWidget widgetToResize;

	public Color normalColor;
	public Color hoverColor;
	public Color pressColor;	
	
	UISprite[] _mySprites;
	bool _isHover;
	bool _isDragging;
	/// <summary>
	/// Starts false, so an initial UpdateUI with no image starts no fade and the handle keeps its
	/// scene alpha.
	/// </summary>
	bool _isVisible;
	UIWidget _myContainer;

	int minSize = 100;
	int maxSize = 1000;

	void DoTweenColor( Color color )
	{
		foreach (UISprite sprite in _mySprites)
		{
			TweenColor.Begin( sprite.gameObject, 0.1f, color );
		}
	}

	void Start()
	{
		_mySprites = GetComponentsInChildren<UISprite>();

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
				TweenAlpha.Begin( gameObject, 0.5f, 0 );
				_isVisible = false;
			}
		}
		else
		{
			if ( !_isVisible )
			{
				TweenAlpha.Begin( gameObject, 0.5f, 1 );
				_isVisible = true;
			}
		}
	}

	void OnHover( bool isHover )
	{
		_isHover = isHover;

		Color color = normalColor;
		if ( _isDragging ) color = pressColor;
		else if ( _isHover ) color = hoverColor;

		DoTweenColor( color );
	}
	
	void OnPress( bool isPress )
	{
		if ( isPress )
		{
			_isDragging = true;
			DoTweenColor( pressColor );
		}
		else
		{
			_isDragging = false;
			Color color = UICamera.hoveredObject == gameObject ? hoverColor : normalColor;
			DoTweenColor( color );
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		float deltaX = delta.x;

		// The width grows by the horizontal delta and both sides take the clamped result: width
		// 950 dragged by +80 becomes 1000 by 1000.
		int dim = (int)(widgetToResize.width + deltaX);

		dim = Mathf.Clamp( dim, minSize, maxSize );

		widgetToResize.height = dim;
		widgetToResize.width = dim;
	}


}
