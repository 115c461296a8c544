/*
 * Builds the slide list as a vertical stack of rows, one per presenter slide, ordered by index. A
 * fractional list position marks the centred slide. Dragging moves it directly, while scrolling
 * and focus changes tween it with iTween, and every change calls RepositionStack. RepositionStack
 * runs each row's distance from that position through transitionCurve, lets the row tilt and
 * report its height, and sums the heights into the widget height. On a slide list change, a
 * slide-to-row lookup keeps existing rows, so only added or removed slides create or destroy rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObvoRa;
using System.Linq;

public class SlideListUI_Manage : MonoBehaviour
{
    public GameObject listItemPrefab;
    public AnimationCurve transitionCurve;

    UIWidget _myWidget;
    /// <summary>
    /// Maps each slide to its row and is rebuilt on every slide list change.
    /// </summary>
    Dictionary<PresenterSlide, SlideListUI_ListItem> listItemLookup = new Dictionary<PresenterSlide, SlideListUI_ListItem>();
    /// <summary>
    /// Rows in slide index order; the row count bounds the list position.
    /// </summary>
    List<SlideListUI_ListItem> _listItemStack = new List<SlideListUI_ListItem>();
    float dragSensitivity = 0.01f;
    /// <summary>
    /// Fractional position in the stack, clamped by the drag and bump methods to the range 0 to
    /// count - 1.
    /// </summary>
    float _listPosition = 0;

    public void DragList(float val)
    {
        // For example, a drag delta of 50 moves the position by 0.5 slides.
        float dragFloat = _listPosition + val * dragSensitivity;
        dragFloat = Mathf.Clamp(dragFloat, 0, _listItemStack.Count - 1);
        if (dragFloat != _listPosition)
        {
            _listPosition = dragFloat;
            RepositionStack();
        }
    }

    public void BumpList(float val)
    {
        float bumpFloat = _listPosition + val;
        bumpFloat = Mathf.Clamp(bumpFloat, 0, _listItemStack.Count - 1);
        if (bumpFloat == _listPosition)
        {
            return;
        }
        float toVal = bumpFloat;
        // The position is not set directly here; OnTweenUpdate applies each intermediate value
        // over 0.5 seconds.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", _listPosition, "to", toVal, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "OnTweenUpdate"));
    }

    void Start()
    {
        _myWidget = GetComponent<UIWidget>();
        PresenterController.use.OnSlideListChange += HandleOnSlideListChange;
        PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdateSlideIndex");
    }

    void OnTweenUpdate(float val)
    {
        _listPosition = val;
        RepositionStack();
    }

    void HandleOnFocusedSlideChange(PresenterSlideData_v1 obj)
    {
        // Compares against the truncated position, so at 2.7 a focus on slide 2 does not tween;
        // the focus target is not clamped.
        if (obj.index != (int)_listPosition)
        {
            float toVal = obj.index;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", _listPosition, "to", toVal, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "OnTweenUpdate"));
        }
    }

    /// <summary>
    /// Posts ClickOnMakeNewSlide ten times, one frame apart, passing the loop counter 0 to 9.
    /// </summary>
    IEnumerator MakeForDebug()
    {
        int makeForDebug = 10;
        for (int i = 0; i < makeForDebug; ++i)
        {
            yield return null;
            NotificationCenter.DefaultCenter().PostNotification(this, "ClickOnMakeNewSlide", i);
        }
    }

    void UpdateSlideIndex()
    {
        // Rebuilds 0.1 seconds later through the same path as a slide list change.
        Invoke("HandleOnSlideListChange", 0.1f);
    }

    void HandleOnSlideListChange()
    {
        // Every existing row starts out marked stale; rows matched below are taken off this list,
        // and the rest are destroyed.
        List<PresenterSlide> slidesToDelete = new List<PresenterSlide>(listItemLookup.Keys);
        Dictionary<PresenterSlide, SlideListUI_ListItem> newLookup = new Dictionary<PresenterSlide, SlideListUI_ListItem>();
        List<SlideListUI_ListItem> newStack = new List<SlideListUI_ListItem>();

        // Sorting by index makes the stack order follow slide indices, whatever order the
        // controller keeps.
        List<PresenterSlide> newSlides = PresenterController.use.slides.OrderBy(o => o.index).ToList();

        foreach (PresenterSlide slide in newSlides)
        {
            SlideListUI_ListItem item;
            if (listItemLookup.TryGetValue(slide, out item))
            {
                slidesToDelete.Remove(slide);
            }
            else
            {
                item = MakeNewListItem(slide);
            }
            newStack.Add(item);
            // Dictionary.Add throws if the same slide appears twice in the controller's list.
            newLookup.Add(slide, item);
        }
        foreach (PresenterSlide slideToDelete in slidesToDelete)
        {
            SlideListUI_ListItem listItem;
            if (listItemLookup.TryGetValue(slideToDelete, out listItem))
            {
                Destroy(listItem.gameObject);
            }
        }

        listItemLookup = newLookup;
        _listItemStack = newStack;
        RepositionStack();
    }

    void RepositionStack()
    {
        int padding = 1;
        int offset = padding;
        int index = 0;
        foreach (SlideListUI_ListItem item in _listItemStack)
        {
            // Each row is evaluated at its signed distance from the position; for example, at
            // position 1.5, row 0 uses -1.5 and row 2 uses 0.5.
            float normalX = transitionCurve.Evaluate(index - _listPosition);
            // With three or fewer rows, every row lies flat and at depth 0.
            if (_listItemStack.Count <= 3)
            {
                normalX = 0;
            }
            // Half the reported height is added before placing the row and half after, each
            // truncated to an integer; for example, 35.4 gives 17 on each side.
            float midStackOffset = 0.5f * item.SetTransitionValue(normalX);
            offset += (int)(midStackOffset);
            // Rows are pushed back in z by 25 per unit of curve value.
            float zOffset = Mathf.Abs(normalX) * 25f;
            item.transform.localPosition = new Vector3(0f, -offset, zOffset);
            offset += (int)midStackOffset;
            offset += padding;
            index++;
        }
        // The height is the sum of all row spans and paddings; three flat rows give 1 + 3 × (25 +
        // 25 + 1) = 154.
        _myWidget.height = offset;
    }

    SlideListUI_ListItem MakeNewListItem(PresenterSlide presenterSlide)
    {
        GameObject thisGo = NGUITools.AddChild(this.gameObject, listItemPrefab);
        SlideListUI_ListItem thisItem = thisGo.GetComponent<SlideListUI_ListItem>();
        // mySlide is assigned right after instantiation, before the new row's Start reads it.
        thisItem.mySlide = presenterSlide;
        return thisItem;
    }

}
