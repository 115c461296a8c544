/*
 * Edits the slide title held by the parent SlideUI_ManageUI in a single text input. The value
 * loads in Start and on the manager's OnChange. Submitting or losing focus writes it back, posts
 * SlideTitleModified with the previous title when it changed, and passes selection to slideTextUI.
 * Escape restores the last stored value.
 */
using UnityEngine;
using System.Collections;

public class SlideUI_TitleInput : MonoBehaviour
{
    private string _storedValue = string.Empty;

    public GameObject slideTextUI;

    UIInput _myInput;
    SlideUI_ManageUI _myManager;
    /// <summary>
    /// Name of the object under the pointer at the last click, press or select; OnSubmit only goes
    /// on while it matches this object's name.
    /// </summary>
    string _clickedObjName;

    void Awake()
    {
        _myInput = GetComponent<UIInput>();
    }

    void Start()
    {
        _myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);
        _myInput = GetComponent<UIInput>();

        EventDelegate.Add(_myInput.onSubmit, OnSubmit);
        _myManager.OnChange += HandleOnChange;

        _myInput.value = _myManager.title;
    }

    void HandleOnChange()
    {
        _myInput.value = _myManager.title;
        _storedValue = _myInput.value;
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
        // A click that lands on another object leaves the input unselected.
        _clickedObjName = UICamera.hoveredObject.name;

        if (_clickedObjName != gameObject.name)
        {
            yield break;
        }

        // Selects the input 0.1 seconds after a click on this object.
        yield return new WaitForSeconds(.1f);
        _myInput.isSelected = true;
    }

    void OnEnable()
    {
        UICamera.selectedObject = gameObject;
    }

    void OnSelect(bool selected)
    {
        if (selected)
        {
            _storedValue = _myInput.value;
            // A selection made while another object is hovered is dropped at once.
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

        // The old title is sent only when the text actually changed.
        if (_storedValue != _myInput.value)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SlideTitleModified", _storedValue);
        }

        _myManager.title = _myInput.value;
        _storedValue = _myInput.value;

        // Hands focus to the slide text object after saving.
        UICamera.selectedObject = slideTextUI;
    }
}
