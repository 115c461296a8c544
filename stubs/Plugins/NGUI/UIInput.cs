// Stand-in for NGUI's UIInput: an editable value shown on its label, with onChange, onSubmit and onValidate.
using System.Collections.Generic;
using UnityEngine;

// While selected it takes the typed characters (through onValidate), Backspace and Return; Return sends OnSubmit to its
// object, and OnSubmit runs the onSubmit list. A changed value runs onChange. UIInput.current is set while the lists run.
public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current;
    static UIInput selection;

    public UILabel label;
    public Color activeTextColor = Color.white;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;

    string mValue = "";
    string mDefaultText = "";
    Color mDefaultColor = Color.white;
    bool mInitDone;

    public string value
    {
        get
        {
            if (!mInitDone) Init();
            return mValue;
        }
        set
        {
            if (!mInitDone) Init();
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    [System.Obsolete("Use UIInput.value instead")]
    public string text
    {
        get { return value; }
        set { this.value = value; }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (isSelected) UICamera.selectedObject = null;
        }
    }

    public void RemoveFocus() { isSelected = false; }

    void Start()
    {
        if (!mInitDone) Init();
    }

    void Init()
    {
        mInitDone = true;
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            mDefaultText = label.text;
            mDefaultColor = label.color;
        }
    }

    void OnDisable()
    {
        if (isSelected) RemoveFocus();
    }

    void OnSelect(bool selected)
    {
        if (!mInitDone) Init();
        if (selected)
        {
            selection = this;
            if (label != null) label.color = activeTextColor;
        }
        else if (selection == this)
        {
            selection = null;
            if (label != null) label.color = mDefaultColor;
        }
        UpdateLabel();
    }

    void Update()
    {
        if (!isSelected) return;
        if (Input.GetKeyDown(KeyCode.Backspace) && mValue.Length > 0) value = mValue.Substring(0, mValue.Length - 1);
        string typed = Input.inputString;
        if (!string.IsNullOrEmpty(typed)) Insert(typed);
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
    }

    // Appends typed characters, each passed through onValidate (a zero char is dropped) and the character limit.
    void Insert(string typed)
    {
        string s = mValue;
        foreach (char ch in typed)
        {
            if (ch < ' ' || ch == (char)127) continue;
            if (characterLimit > 0 && s.Length >= characterLimit) break;
            char c = onValidate != null ? onValidate(s, s.Length, ch) : ch;
            if (c != 0) s += c;
        }
        value = s;
    }

    void OnSubmit() { Submit(); }

    public void Submit() { Run(onSubmit); }

    void ExecuteOnChange() { Run(onChange); }

    // Runs a list with current set to this input; a list of this input does not run again inside itself.
    void Run(List<EventDelegate> list)
    {
        if (current == this) return;
        UIInput prev = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = prev; }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) && !isSelected ? mDefaultText : mValue;
    }
}
