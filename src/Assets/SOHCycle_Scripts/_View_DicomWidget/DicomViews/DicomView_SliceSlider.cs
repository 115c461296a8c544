/*
 * Drives a vertical slider knob that tracks and sets the current slice of the DICOM controller.
 * The knob's local y runs from a 45-unit border at the bottom up to the container height minus
 * that border at the top, with the lowest slice index at the top. Dragging writes the slice
 * straight from the knob position. Controller image updates and container resizes move the knob
 * back to the current slice, but updates are ignored mid-drag so the tween does not fight the
 * pointer.
 */
using UnityEngine;

using MelreVan;

public class DicomView_SliceSlider : MonoBehaviour
{
	public iTween.EaseType easeType;

	public float speed = 1f;

	public Color normalColor;
	public Color hoverColor;
	public Color pressColor;

	public GameObject myButton;
	public UIWidget resizableContainer;

	UIWidget _myContainer;

	/// <summary>
	/// Inset from the container's top and bottom that the knob never enters.
	/// </summary>
	int _border = 45;
	bool _isDragging = false;
	bool _isVisible = false;
	bool _isHover = false;

	void Start()
	{
		resizableContainer.onChange += OnContainerChange;
		DicomController.use.OnImageUpdate += UpdateUI;
	}
	
	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
	}

	void OnContainerChange ()
	{
		transform.localPosition = LocalPositionForCurrentSlice();
	}

	void UpdateUI()
	{
		if ( DicomController.use.hasDicom )
		{
			if ( !_isDragging ) 
			{
				SnapToCurrentSlice();
			}
		}
	}
	
	Vector3 LocalPositionForCurrentSlice()
	{
		int heightOfContainer = resizableContainer.height;
		float maxY = heightOfContainer - _border;
		float minY = _border;
	
		// Inverts the slice fraction so the lowest index maps to the top; a single-slice range
		// pins the knob at the top. With height 590 and slices 0 to 100, slice 50 gives percent
		// 0.5 and y = 0.5 * 500 + 45 = 295.
		float percent = DicomController.use.maxSliceIndex == DicomController.use.minSliceIndex ? 1 : 1 - (float)(DicomController.use.slice - DicomController.use.minSliceIndex) / 
			(float)(DicomController.use.maxSliceIndex - DicomController.use.minSliceIndex);
	
		int y = (int)(percent * (maxY - minY) + minY);
	
		Vector3 pos = transform.localPosition;
		pos.y = y;
	
		return pos;
	}

	int SliceFromLocalPosition()
	{
		Vector3 localPos = transform.localPosition;
	
		int heightOfContainer = resizableContainer.height;
		float maxY = heightOfContainer - _border;
		float minY = _border;
	
		float percent = 1 - (localPos.y - minY) / (maxY - minY);
	
		// The cast truncates, so y 296 gives percent 0.498 and slice 49, not 50.
		int slice = (int)(percent*(DicomController.use.maxSliceIndex - DicomController.use.minSliceIndex)) + DicomController.use.minSliceIndex;
	
		return slice;
	}

	void OnHover( bool isHover )
	{
		_isHover = isHover;

		Color color = normalColor;
		if ( _isDragging ) color = pressColor;
		else if ( _isHover ) color = hoverColor;

		TweenColor.Begin( myButton, 0.1f, color );
	}
	
	void OnPress( bool isPress )
	{
		if ( isPress )
		{
			_isDragging = true;
			TweenColor.Begin( myButton, 0.1f, pressColor );
		}
		else
		{
			_isDragging = false;
			SnapToCurrentSlice();
			// Restores hover or normal color depending on whether the pointer is still over this
			// object.
			Color color = UICamera.hoveredObject == gameObject ? hoverColor : normalColor;
			TweenColor.Begin( myButton, 0.1f, color );
		}
	}

	void OnDrag(Vector2 delta)
	{
		int heightOfContainer = resizableContainer.height;
		float maxY = heightOfContainer - _border;
		float minY = _border;

		Vector3 pos = transform.localPosition;
		float y = pos.y + delta.y;
		// Clamping keeps the derived percent within 0 to 1, so the computed slice stays within the
		// controller's range.
		pos.y = Mathf.Clamp(y, minY, maxY);
		transform.localPosition = pos;

		int slice = SliceFromLocalPosition();

		DicomController.use.slice = slice;
	}

	void SnapToCurrentSlice()
	{
		Vector3 destPos = LocalPositionForCurrentSlice();
		iTween.MoveTo( gameObject, iTween.Hash(
			"position", destPos,
			"islocal", true,
			"easetype", easeType,
			"time", speed) );
	}

}
