/*
 * Turns a press held for _longClickTime seconds on a folded list item into a drag to reorder it.
 * While the press is held, Update counts time and then calls InitDrag, which fades the item, stops
 * it from scrolling the list and spawns a drag indicator. Further drags move the indicator and
 * move the item to whichever container slot lies under it. Releasing restores the item and removes
 * the indicator.
 */
using UnityEngine;

public class FoldedListItem_Rearrange : MonoBehaviour
{
	public GameObject dragIndicator;

	private FoldedListItem _myItem;
	private FoldedListContainer _myContainer;
	private float _pressTime;
	private bool _listenForLongClick;
	private float _longClickTime = 0.2f;
	
	private bool _isRearranging;
	private float dragDistance;
	private GameObject _indicator;

	void Start()
	{
		_myItem = GetComponent<FoldedListItem>();
		_myContainer = NGUITools.FindInParents<FoldedListContainer>(gameObject);
	}

	/// <summary>
	/// Every release ends the gesture, but the notification is posted only when an indicator
	/// exists, that is, only after a reorder drag began.
	/// </summary>
	private void OnPress(bool isPress)
	{
		if (isPress)
		{
			_pressTime = 0;
			_listenForLongClick = true;
		}
		else
		{
			_listenForLongClick = false;
			TweenAlpha.Begin(gameObject, 0.5f, 1f);

			_isRearranging = false;

			_myItem.allowListDrag = true;
			if (_indicator != null)
			{
				Destroy(_indicator);
                NotificationCenter.DefaultCenter().PostNotification(this, "UpdateSlideIndex");
			}
		}
	}

	private void OnDrag(Vector2 delta)
	{
		dragDistance += delta.y;
		// Moving before the long press completes cancels it, so the drag scrolls the list instead.
		if (!_isRearranging)
		{
			_listenForLongClick = false;
		}
		if (_isRearranging)
		{
			_indicator.transform.localPosition += new Vector3(0, delta.y, 0);
			int i = _myContainer.IsOverIndex(_indicator.transform.localPosition.y);
			if (i < 0)
			{
				return;
			}

			// The container is reordered only when the slot under the indicator changes.
			if (i != mIndex)
			{
				mIndex = i;
				_myContainer.SetItemIndex(_myItem, mIndex);
				_myContainer.Arrange();
			}
		}
	}

	void InitDrag()
	{
		_isRearranging = true;
		_myItem.allowListDrag = false;
		_listenForLongClick = false;
		TweenAlpha.Begin(this.gameObject, 0.25f, 0.25f);

		mIndex = _myContainer.GetItemIndex(_myItem);

		_indicator = NGUITools.AddChild(transform.parent.gameObject, dragIndicator);
		_indicator.transform.position = transform.position;
		_indicator.transform.localPosition = new Vector3(_indicator.transform.localPosition.x, _indicator.transform.localPosition.y - 25f, _indicator.transform.localPosition.z);  //hack offset
		_indicator.transform.rotation = transform.rotation;
	}

    int mIndex = 0;

	void Update()
	{
		if (_listenForLongClick)
		{
			_pressTime += Time.deltaTime;
			if (_pressTime >= _longClickTime)
			{
				InitDrag();
			}
		}
	}
}
