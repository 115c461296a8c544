/*
 * Debug aid: on Start it labels the item with its container index, and each click toggles the
 * widget height between 50 and 100 over 0.5 seconds.
 */
using UnityEngine;

public class FoldedList_DebugSetListIndex : MonoBehaviour 
{
	FoldedListItem _myItem;
	UILabel _myLabel;
	FoldedListContainer _myContainer;
	UIWidget _myWidget;
    bool _isBig = false;

	void Start()
	{
		_myItem = GetComponent<FoldedListItem>();
		_myLabel = GetComponentInChildren<UILabel>();
		_myContainer = NGUITools.FindInParents<FoldedListContainer>(gameObject);
		_myWidget = GetComponent<UIWidget>();

        _myLabel.text = _myContainer.GetItemIndex(_myItem).ToString();
	}

	void OnClick()
	{
        _isBig = !_isBig;

        int amt = _isBig ? 100 : 50;

        TweenHeight.Begin(_myWidget, 0.5f, amt);
    }
}
