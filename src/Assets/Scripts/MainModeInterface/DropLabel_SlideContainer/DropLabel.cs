/*
 * A draggable, editable label for a label-matching slide, backed by one
 * LabelMatchModeData.MatchData entry. In editing mode the text can be edited through the UIInput,
 * and the close button removes the entry from the focused slide. Outside editing mode the label
 * can be pressed and dragged, and on release LabelDropModeController decides whether the drop is
 * accepted. Start must run first: it caches the components that UpdateUI, the editing handler and
 * the drag code use, subscribes to the editing-state event and plays a 0.5 s flip-in.
 */
using UnityEngine;

public class DropLabel : MonoBehaviour 
{
	public GameObject closeButton;
	public UILabel label;
	public UILabel inputLabel;

	public UIWidget offsetContainer;

	private UIInput _myInput;
	private UIWidget _myWidget;

	private Vector3 offset;
	private bool allowDrag;

	private DropLabelGrid _myGrid;

	private string _storedValue = string.Empty;

	private bool _isEditing;

	/// <summary>
	/// The entry this label shows; buttonText reads and writes its label field, and ClickOnClose
	/// removes this same instance from the focused slide's list.
	/// </summary>
	public LabelMatchModeData.MatchData myData = new LabelMatchModeData.MatchData();
	public string buttonText{
		get{
			return myData.label;
		}
		// Setting the text also pushes it into both labels and the input, so it needs _myInput,
		// which Start assigns.
		set
		{
			myData.label = value;
			UpdateUI();
		}
	}

	public void ClickOnClose()
	{
		_myGrid.RemoveDropLabel(gameObject);

		if(PresenterController.use != null && PresenterController.use.focusedSlide != null)
		{
			PresenterController.use.focusedSlide.labelMatchModeData.data.Remove(myData);
		}

		FadeOut();
	}

	public void FadeOut()
	{
		TweenAlpha.Begin(gameObject, 0.5f, 0f);
		// Destruction waits the same 0.5 s as the fade so the fade can finish first.
		Destroy(gameObject, 0.5f);
	}

	private void UpdateUI()
	{
		label.text = buttonText;
		inputLabel.text = buttonText;
		_myInput.value = buttonText;
	}

	private void OnSelect(bool selected)
	{
		if(selected)
		{
			// The value at selection is what Escape restores in OnKey.
			_storedValue = _myInput.value;
		}
		else
		{
			// Losing selection commits the edit the same way a submit does.
			OnSubmit();
		}
	}
	
	private void OnKey(KeyCode code)
	{
		if(code == KeyCode.Escape)
		{
			_myInput.value = _storedValue;
			return;
		}
	}

	private void OnSubmit()
	{
		buttonText = _myInput.value;
		_storedValue = _myInput.value;
		UICamera.selectedObject = null;
	}

	private void OnDestroy()
	{
		if(PresenterController.use != null)
		{
			PresenterController.use.OnEditingStateChange -= HandleOnEditingStateChange;
		}
	}

	private void Start()
	{
		_myInput = GetComponent<UIInput>();
		_myWidget = GetComponent<UIWidget>();
		_myGrid = NGUITools.FindInParents<DropLabelGrid>(gameObject);

		EventDelegate.Add(_myInput.onSubmit, OnSubmit);

		// Runs UpdateUI through the setter, which is only possible once _myInput is cached above.
		buttonText = myData.label;

		PresenterController.use.OnEditingStateChange += HandleOnEditingStateChange;
		HandleOnEditingStateChange();

		_myWidget.alpha = 0;
		// Starts transparent and tipped -90 degrees about X; OnTweenInUpdate turns it upright and
		// fades it in over 0.5 s.
		transform.localRotation = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));

		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart, "onupdate", "OnTweenInUpdate", "oncomplete", "OnTweenInFinish"));

		Invoke ("HandleOnEditingStateChange", 0.1f);
	}
	
	private void OnTweenInUpdate(float val)
	{
		Quaternion fromRot = Quaternion.AngleAxis (-90, new Vector3(1, 0, 0));
		Quaternion toRot = Quaternion.identity;

		_myWidget.alpha = Mathf.Lerp(0, 1f, val);
		transform.localRotation = Quaternion.Slerp(fromRot, toRot, val);
	}
	
	private void OnTweenInFinish()
	{
		_myWidget.alpha = 1;
		transform.localRotation = Quaternion.identity;
	}

	private void HandleOnEditingStateChange()
	{
		_isEditing = PresenterController.use.isEditing;

		if(_isEditing)
		{
			TweenAlpha.Begin(closeButton, 0.5f, 1f);
			closeButton.GetComponent<BoxCollider>().enabled = true;
			
			_myInput.enabled = true;
			inputLabel.gameObject.SetActive(true);
			label.gameObject.SetActive(false);
		}
		else
		{
			closeButton.GetComponent<UISprite>().alpha = 0;
			closeButton.GetComponent<BoxCollider>().enabled = false;

			if(UICamera.selectedObject == gameObject)
			{
				UICamera.selectedObject = null;
			}

			_myInput.enabled = false;
			inputLabel.gameObject.SetActive(false);
			label.gameObject.SetActive(true);
		}
	}

	private void OnPress(bool isPress)
	{
		if(!CAButtonType.IsPrimary())
		{
			return;
		}

		// Dragging is only possible outside editing mode.
		if(_isEditing)
		{
			return;
		}

		if(isPress)
		{
			Vector3 mouseVec = new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0);
			// Keeps the grab point: with the label at (100, 50) and the touch at (300, 200) the
			// offset is (-200, -150), so moving the touch to (310, 190) makes OnDrag put the label
			// at (110, 40).
			offset = transform.localPosition - mouseVec;
			Vector3 localPos = transform.InverseTransformPoint(UICamera.lastHit.point);

			TriggerOffsetTween(localPos);
			
			allowDrag = true;
			// The collider stays off while the label is held and is turned back on below only when
			// the drop is refused.
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			allowDrag = false;

			if(!LabelDropModeController.use.CheckLabelDrop(this))
			{
				// A refused drop slides offsetContainer back to this fixed local position.
				TriggerOffsetTween(new Vector3(13, -87, 0));
				GetComponent<Collider>().enabled = true;
			}
		}
	}

	private void TriggerOffsetTween(Vector3 finalPos)
	{
		iTween.MoveTo(offsetContainer.gameObject, iTween.Hash("position", finalPos, "islocal", true, "time", 0.1f, "easetype", iTween.EaseType.easeInOutCubic));
	}
	
	private void OnDrag(Vector2 delta)
	{
		if(!allowDrag)
		{
			return;
		}
		
		Vector3 mouseVec = new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0);

		transform.localPosition = offset + mouseVec;
	}
}
