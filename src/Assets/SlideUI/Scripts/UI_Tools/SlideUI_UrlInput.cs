/*
 * Binds a UIInput to the slide URL held by the parent SlideUI_ManageUI, but only when
 * ApplicationVariables.ShowSlideUrl is set; otherwise the object deactivates itself. It follows
 * the same select/Escape/submit pattern as the text input. A changed value posts
 * "SlideUrlModified" with the old URL before the new one is stored. A click or press runs the same
 * hide, select, shift and restore sequence, here at a resting y of -68.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlideUI_UrlInput : MonoBehaviour 
{
    private string _storedValue = string.Empty;

    UIInput _myInput;
    SlideUI_ManageUI _myManager;
    UI_HideTextboxHint _myHint;
    string _clickedObjName;

    void Start()
    {
        if (!PelteTo.ApplicationVariables.use.ShowSlideUrl)
        {
            // Returns before any references are fetched or events subscribed, so a hidden URL
            // field never binds to the manager.
            gameObject.SetActive(false);
            return;
        }

        _myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
        _myInput = GetComponent<UIInput>();
        _myHint = GetComponentInChildren<UI_HideTextboxHint>();

        EventDelegate.Add(_myInput.onSubmit, OnSubmit);
        _myManager.OnChange += HandleOnChange;

        _myInput.value = _myManager.url;
    }

    void OnEnable()
    {
        if (!PelteTo.ApplicationVariables.use.ShowSlideUrl)
        {
            // Checked on every enable as well, so re-activating the object hides it again while
            // the setting is off.
            gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        StartCoroutine(SetInputSelected());
    }

    void OnPress()
    {
        StartCoroutine(SetInputSelected());
    }

    IEnumerator SetInputSelected()
    {
        // The only guard against repeat runs is whether the input is already selected. Unlike the
        // text input, there is no in-progress flag.
        if (_myInput.isSelected)
        {
            yield break;
        }

        _clickedObjName = UICamera.hoveredObject.name;

        if (_clickedObjName != gameObject.name)
        {
            yield break;
        }

        Transform highlightObj = _myInput.transform.Find("InputText/Input Highlight");

        if (highlightObj != null) { highlightObj.gameObject.SetActive(false); }

        _myInput.label.enabled = false;
        yield return new WaitForSeconds(.1f);

        _myInput.isSelected = true;

        //force our box to refresh
        Vector3 currentPos = transform.localPosition;
        Vector3 tempPos = currentPos;
        tempPos.x += .1f;

        // Assumes the resting local position is (0, -68, 0). The one-frame 0.1 shift on x forces
        // the box to redraw.
        transform.localPosition = new Vector3(.1f, -68, 0);

        yield return null;


        transform.localPosition = new Vector3(0, -68, 0); 

        _myInput.label.enabled = true;
        if (highlightObj != null) { highlightObj.gameObject.SetActive(true); }
    }

    void HandleOnChange()
    {
        _myInput.value = _myManager.url;
        _storedValue = _myInput.value;

        _myHint.TriggerUpdate();
    }

    void OnSelect(bool selected)
    {
        if (selected)
        {
            _storedValue = _myInput.value;
            _clickedObjName = UICamera.hoveredObject.name;

            if (_clickedObjName != gameObject.name)
            {
                UICamera.selectedObject = null;
                return;
            }
        }
        else
        {
            OnSubmit();
        }
    }

    void OnKey(KeyCode code)
    {
        if (code == KeyCode.Escape)
        {
            _myInput.value = _storedValue;
        }
    }

    void OnSubmit()
    {
        if (_clickedObjName != gameObject.name)
        {
            return;
        }

        // The previous URL is posted only when it differs from the new value.
        if (_storedValue != _myInput.value)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SlideUrlModified", _storedValue);
        }

        _myManager.url = _myInput.value;
        _storedValue = _myInput.value;

        UICamera.selectedObject = null;
    }

    private UIWidget.Pivot previousPivot;

    public void TextChanged()
    {
        // The label is hidden for 0.1 s whenever its pivot changes between calls.
        if (previousPivot != _myInput.label.pivot)
        {
            StartCoroutine(OffForASec());
        }
        previousPivot = _myInput.label.pivot;
    }

    IEnumerator OffForASec()
    {
        _myInput.label.enabled = false;
        yield return new WaitForSeconds(.1f);
        _myInput.label.enabled = true;
    }
}
