/*
 * Child of a FoldedListContainer. In Start it registers with the container at listIndex if one was
 * already set, or is appended and takes the returned index. It forwards drag and scroll input to
 * the container, re-runs layout when its widget changes, and unregisters when destroyed.
 */
using UnityEngine;

public class FoldedListItem : MonoBehaviour
{
	public bool allowListDrag = true;
	public float scrollSensitivity = 1f;
	
	private FoldedListContainer _myContainer;
	
	/// <summary>
	/// Skipped while a rearrange holds allowListDrag false.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if (!allowListDrag)
		{
			return;
		}
		_myContainer.OnItemDrag(delta.y);
	}
	
	private void OnScroll(float delta)
	{
		_myContainer.BumpAnchorPercent(delta * scrollSensitivity);
	}

	public int widgetHeight
	{
		get { return _myWidget.height; }
	}

	private int _listIndex = -1;

	public int listIndex
	{
		get { return _listIndex; }
		// Before Start this only stores the index; afterwards it also moves the item in the
		// container.
		set
		{
			if (value != _listIndex)
			{
				_listIndex = value;
				if (_myContainer != null)
				{
					_myContainer.SetItemIndex(this, _listIndex);
				}
			}
		}
	}

	private UIWidget _myWidget;
	
	private void Start()
	{
		_myWidget = GetComponent<UIWidget>();
		_myContainer = transform.parent.GetComponent<FoldedListContainer>();

		if (listIndex >= 0)
		{
			_myContainer.RegisterListItem(this, listIndex);
		}
		else
		{
			_listIndex = _myContainer.RegisterListItem(this);			
		}

		_myWidget.onChange += OnWidgetChange;
	}
	
	private void OnWidgetChange()
	{
		_myContainer.UpdateListHeight();
		_myContainer.Arrange();
	}
	
	private void OnDestroy()
	{
		if (_myContainer != null)
		{
			_myContainer.UnregisterListItem(this);
		}
	}
}
