/*
 * Edits a slide's multiple-choice data through three answer inputs and three checkboxes that pick
 * the correct answer. Checkbox clicks go through checkedIndex, which writes the index to the slide
 * data and redraws the sprites. Submitting an input, or taking focus off one, writes answers to
 * the slide data and posts MultipleChoiceAnswerUpdated, which this component also observes so it
 * can reload the inputs and the Escape restore values. Start must run before the handlers that
 * touch the slide data, since they reach it through _myManager.
 */
using UnityEngine;

public class SlideUI_MultiChoiceMode : MonoBehaviour
{
    public string checkedSprite;
    public string uncheckedSprite;

    public UIButton checkbox1;
    public UIButton checkbox2;
    public UIButton checkbox3;

    public UIInput input1;
    public UIInput input2;
    public UIInput input3;

    public UI_HideTextboxHint hint1;
    public UI_HideTextboxHint hint2;
    public UI_HideTextboxHint hint3;

    private SlideUI_ManageUI _myManager;
    /// <summary>
    /// Index of the correct answer, 0 to 2 when set by the checkbox handlers, mapped to checkbox1
    /// through checkbox3 in UpdateUI.
    /// </summary>
    private int _checkedIndex;
    /// <summary>
    /// Last loaded or submitted text for each input, which Escape in OnKey puts back.
    /// </summary>
    private string _storedValue1 = string.Empty;
    private string _storedValue2 = string.Empty;
    private string _storedValue3 = string.Empty;

    public int checkedIndex
    {
        get { return _checkedIndex; }
        set {
            // Only a real change writes the slide data and redraws. A fresh component holds 0, so
            // loading an index of 0 in Start skips UpdateUI.
            if (_checkedIndex != value)
            {
                _checkedIndex = value;
                _myManager.mySlide.multiChoiceModeData.correctAnswerIndex = _checkedIndex;
                UpdateUI();
            }
        }
    }

    public void ClickCheckbox1()
    {
        checkedIndex = 0;
    }

    public void ClickCheckbox2()
    {
        checkedIndex = 1;
    }

    public void ClickCheckbox3()
    {
        checkedIndex = 2;
    }

    void OnSubmit1()
    {
        // Saving the value first makes it the new Escape restore point.
        _storedValue1 = input1.value;
        _myManager.mySlide.multiChoiceModeData.answer1 = input1.value;

        NotificationCenter.DefaultCenter().PostNotification(this, "MultipleChoiceAnswerUpdated");
        // Moving focus to the next input lets Enter walk from 1 to 2 to 3; the third submit clears
        // selection.
        UICamera.selectedObject = input2.gameObject;
    }

    void OnSubmit2()
    {
        _storedValue2 = input2.value;
        _myManager.mySlide.multiChoiceModeData.answer2 = input2.value;

        NotificationCenter.DefaultCenter().PostNotification(this, "MultipleChoiceAnswerUpdated");
        UICamera.selectedObject = input3.gameObject;
    }

    void OnSubmit3()
    {
        _storedValue3 = input3.value;
        _myManager.mySlide.multiChoiceModeData.answer3 = input3.value;

        NotificationCenter.DefaultCenter().PostNotification(this, "MultipleChoiceAnswerUpdated");
        UICamera.selectedObject = null;
    }

    //*** take care of storing value ***//
    void OnSelect(GameObject go, bool selected)
    {
        // Only losing focus saves. All three answers are written because this one handler is
        // attached to every input.
        if (selected)
        {
            return;
        }
        _myManager.mySlide.multiChoiceModeData.answer3 = input3.value;
        _myManager.mySlide.multiChoiceModeData.answer2 = input2.value;
        _myManager.mySlide.multiChoiceModeData.answer1 = input1.value;

        NotificationCenter.DefaultCenter().PostNotification(this, "MultipleChoiceAnswerUpdated");
    }

    //*** keep storedValue last value that was in our inputbox. Escape to reset our inputbox ***//
    void OnKey(GameObject go, KeyCode code)
    {
        if (code == KeyCode.Escape)
        {
            // Escape throws away unsubmitted edits; the slide data is left as it is.
            input1.value = _storedValue1;
            input2.value = _storedValue2;
            input3.value = _storedValue3;
        }
    }

    void UpdateUI()
    {
        checkbox1.normalSprite = (_checkedIndex == 0) ? checkedSprite : uncheckedSprite;
        checkbox2.normalSprite = (_checkedIndex == 1) ? checkedSprite : uncheckedSprite;
        checkbox3.normalSprite = (_checkedIndex == 2) ? checkedSprite : uncheckedSprite; 

        // Tells listeners that the slide UI changed after the correct answer moved.
        NotificationCenter.DefaultCenter().PostNotification(this, "OnSlideUIChange");
    }

    void MultipleChoiceAnswerUpdated()
    {
        // Reads back from the slide data, so the Escape values match what was saved.
        input1.text = _myManager.mySlide.multiChoiceModeData.answer1;
        input2.text = _myManager.mySlide.multiChoiceModeData.answer2;
        input3.text = _myManager.mySlide.multiChoiceModeData.answer3;
        _storedValue1 = _myManager.mySlide.multiChoiceModeData.answer1;
        _storedValue2 = _myManager.mySlide.multiChoiceModeData.answer2;
        _storedValue3 = _myManager.mySlide.multiChoiceModeData.answer3;

        hint1.TriggerUpdate();
        hint2.TriggerUpdate();
        hint3.TriggerUpdate();
    }

    void Start()
    {
        EventDelegate.Add(input1.onSubmit, OnSubmit1);
        EventDelegate.Add(input2.onSubmit, OnSubmit2);
        EventDelegate.Add(input3.onSubmit, OnSubmit3);

        // The manager has to be found before checkedIndex is set below, because the setter writes
        // through it.
        _myManager = NGUITools.FindInParents<SlideUI_ManageUI>(gameObject);

        input1.text = _myManager.mySlide.multiChoiceModeData.answer1;
        input2.text = _myManager.mySlide.multiChoiceModeData.answer2;
        input3.text = _myManager.mySlide.multiChoiceModeData.answer3;

        _storedValue1 = _myManager.mySlide.multiChoiceModeData.answer1;
        _storedValue2 = _myManager.mySlide.multiChoiceModeData.answer2;
        _storedValue3 = _myManager.mySlide.multiChoiceModeData.answer3;

        checkedIndex = _myManager.mySlide.multiChoiceModeData.correctAnswerIndex;

        // Redraws the checkboxes 0.1 seconds later even when the setter skipped UpdateUI because
        // the loaded index equalled the default 0.
        Invoke("UpdateUI", .1f);

        // Registers for the notification that the submit and deselect handlers post.
        NotificationCenter.DefaultCenter().AddObserver(this, "MultipleChoiceAnswerUpdated");

        //*** for saveing value ***//
        UIEventListener.Get(input1.gameObject).onSelect += OnSelect;
        UIEventListener.Get(input2.gameObject).onSelect += OnSelect;
        UIEventListener.Get(input3.gameObject).onSelect += OnSelect;

        UIEventListener.Get(input1.gameObject).onKey += OnKey;
        UIEventListener.Get(input2.gameObject).onKey += OnKey;
        UIEventListener.Get(input3.gameObject).onKey += OnKey;
    }
}
