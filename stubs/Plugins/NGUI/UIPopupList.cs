// Stand-in for NGUI's UIPopupList: a list of items with one selected value shown on textLabel, and onChange.
using System.Collections.Generic;
using UnityEngine;

// Nothing pops up: the value is set by code or the host; onChange runs with UIPopupList.current set.
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public UILabel textLabel;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (textLabel != null && value != null) textLabel.text = value;
            UIPopupList prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}
