using UnityEngine;
using System;

public class SlideUI_PickObjectLabel : MonoBehaviour 
{
    public Guid myID;
    public bool isForLandmark;
    public string objectID;             //only one will be valid (negligble space difference between two vars but more readable)
    public LandmarkData landmarkData;   //only one will be valid

    SlideUI_ObjectPickMode _myManger;

	void Awake () {
        myID = Guid.NewGuid();
	}

    void Start()
    {
        _myManger = NGUITools.FindInParents<SlideUI_ObjectPickMode>(gameObject);
    }

    public void SetLabel(string label)
    {
        UILabel myLabel = GetComponentInChildren<UILabel>();
        myLabel.text = label;
    }

    void OnClick()
    {
        _myManger.ClickOnObjectLabel(this);
    }
}
