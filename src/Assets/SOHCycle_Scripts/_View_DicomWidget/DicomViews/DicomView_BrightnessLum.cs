/*
 * Drives luminance and contrast from three draggable handles, and lays out the handles and a
 * background bar to match the controller's values. Dragging the center handle shifts luminance;
 * dragging a side handle changes contrast, with the two sides moving it in opposite directions.
 * UpdateUI reruns on each image event and whenever the resizable widget changes.
 */
using UnityEngine;

using MelreVan;

public class DicomView_BrightnessLum : MonoBehaviour
{
	public GameObject centerButton;
	public GameObject leftButton;
	public GameObject rightButton;
	public UIWidget background;
	public UIWidget resizableWidget;

	UIWidget _myWidget;

	bool _isDragging = false;

	void OnDrag(GameObject go, Vector2 delta)
	{
		float widgetWidth = _myWidget.width;
		float deltaX = delta.x;
		// A drag across the full widget width changes the value by 1.
		float deltaPercent = deltaX / widgetWidth;
	
		// Any object other than the center or left handle counts as the right handle. Moving the
		// left handle leftward raises contrast, matching the right handle moving rightward.
		if (go == centerButton) DicomController.use.luminance += deltaPercent;
		else if (go == leftButton) DicomController.use.contrast -= deltaPercent;
		else DicomController.use.contrast += deltaPercent;
	}

	void UpdateUI()
	{
		float l = DicomController.use.luminance;
		float c = DicomController.use.contrast * 0.5f;
	
		float w = _myWidget.width;
	
		// Positions are relative to the widget center. With width 400, luminance 0.75 and contrast
		// 0.5, x is 100 and c is 0.25, so the side handles sit at -32 and 232.
		float x = w * (l - 0.5f);
		float leftX = x - (c * w) - 32;
		float rightX = x + (c * w) + 32;
	
		Vector3 centerPos = centerButton.transform.localPosition;
		centerPos.x = x;
		centerButton.transform.localPosition = centerPos;
	
		Vector3 leftPos = leftButton.transform.localPosition;
		leftPos.x = leftX;
		leftButton.transform.localPosition = leftPos;
	
		Vector3 rightPos = rightButton.transform.localPosition;
		rightPos.x = rightX;
		rightButton.transform.localPosition = rightPos;
	
		float backgroundWidth = rightX - leftX;
		// The bar spans both handles, truncated to an int, and is centered on the center handle.
		background.width = (int)backgroundWidth;
		background.transform.localPosition = centerPos;
	}

	void Start()
	{
		_myWidget = GetComponent<UIWidget>();

		UIEventListener.Get(centerButton).onDrag += OnDrag;
		UIEventListener.Get(leftButton).onDrag += OnDrag;
		UIEventListener.Get(rightButton).onDrag += OnDrag;

		resizableWidget.onChange += UpdateUI;

		DicomController.use.OnImageUpdate += UpdateUI;
		UpdateUI();
	}

	void OnDestroy()
	{
		DicomController.use.OnImageUpdate -= UpdateUI;
		resizableWidget.onChange -= UpdateUI;
	}


}
