/*
 * Edits the list of correct answers for an object-picking slide. While the pick button is toggled
 * on, presses on anatomy objects and landmarks add each new target to the slide's pickModeData,
 * and each target gets a clickable label; clicking a label removes it from both the data and the
 * list. UpdateUI recolors the button and renumbers NestedExpando indices so the labels stack in
 * order. The "no object" feedback, when shown, takes the first slot, and the pick button takes the
 * slot after the labels. HandleOnChange turns picking off.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;

public class SlideUI_ObjectPickMode : SlideUI_ModeContent
{
    public UIButton pickObjectBTN;
    public Color toggledColor;
    public GameObject pickedObjectLabelPrefab;
    public GameObject noObjectFeedback;

    Color normalColor;

    bool _isToggled;

    /// <summary>
    /// Labels in creation order. Each label's position in this list becomes its expando index in
    /// UpdateUI.
    /// </summary>
    List<SlideUI_PickObjectLabel> labels = new List<SlideUI_PickObjectLabel>();

    public void TogglePickObjectBTN()
    {
        // Turning picking on subscribes to press notifications and selects a navigation tool on
        // ActionPanel: "Move" on zSpace, "Pan" otherwise.
        _isToggled = !_isToggled;

        if (_isToggled)
        {
            NotificationCenter.DefaultCenter().AddObserver(this, "PressOnAnatomy");
            NotificationCenter.DefaultCenter().AddObserver(this, "PressOnLandmark");

            if (ApplicationVariables.use.hardwarePlatform == ApplicationVariables.HardwarePlatform.zSpace)
            {
                UI_RadioButton.SetButtonActive("ActionPanel", "Move");
            }
            else
            {
                UI_RadioButton.SetButtonActive("ActionPanel", "Pan");
            }
        }
        else
        {
            NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnAnatomy");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnLandmark");
        }

        UpdateUI();
    }

    public override void HandleOnChange()
    {
        base.HandleOnChange();

        // Forces picking off whenever the base reports a change, so presses stop adding targets.
        _isToggled = false;
        NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnAnatomy");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "PressOnLandmark");

        UpdateUI();
    }

    public override void Start()
    {
        base.Start();
        // Saves the button's starting color so UpdateUI can restore it when picking is off.
        normalColor = pickObjectBTN.defaultColor;
        _isToggled = false;
        
        InitializeList();
        UpdateUI();
    }

    void InitializeList()
    {
        List<string> badIDs = new List<string>();

        foreach (string s in _myManager.mySlide.pickModeData.correctObjectIDs)
        {
            GameObject go = SceneObjectController.use.GetGOByID(s);
            // An ID that resolves to no GameObject gets no label but stays in the slide data.
            if (go == null)
            {
                continue;
            }
            badIDs.Add(s);
            Label l = go.GetComponent<Label>();

            // Uses the Label component's text when there is one, otherwise the GameObject name.
            string label = (l != null) ? l.label : go.name;

            MakeLabel(label, false, null, s);
        }

        // Landmarks need no scene lookup, so each stored landmark always gets a label.
        foreach (LandmarkData s in _myManager.mySlide.pickModeData.correctLandmarks)
        {
            MakeLabel(s.label, true, s, null);
        }
    }

    public void ClickOnObjectLabel(SlideUI_PickObjectLabel label)
    {
        // The label records which kind of entry it stands for, so removal goes to the matching
        // list.
        if (label.isForLandmark)
        {
            _myManager.mySlide.pickModeData.correctLandmarks.Remove(label.landmarkData);
        }
        else
        {
            _myManager.mySlide.pickModeData.correctObjectIDs.Remove(label.objectID);
        }

        labels.Remove(label);
        Destroy(label.gameObject);

        UpdateUI();
    }

    void PressOnAnatomy(Notification n)
    {
        bool isPress = (bool)n.data;
        // Only press-down events (data true) count. A release is ignored.
        if (!isPress) { return; }

        GameObject go = n.sender.gameObject;

        SceneObject so = go.GetComponent<SceneObject>();
        if (so == null)
        {
            Debug.LogWarning("Failed to get Scene Object component");
            return;
        }
        string id = so.myID;

        // An ID that is already listed is ignored, so each object appears at most once.
        foreach (string s in _myManager.mySlide.pickModeData.correctObjectIDs)
        {
            if (id == s)
            {
                return;
            }
        }

        Label l = go.GetComponent<Label>();

        string label = (l != null) ? l.label : go.name;

        // The ID is added to the data before its label is created, which keeps the two in the same
        // order.
        _myManager.mySlide.pickModeData.correctObjectIDs.Add(id);
        MakeLabel(label, false, null, id);
    }

    void PressOnLandmark(Notification n)
    {
        bool isPress = (bool)n.data;
        if (!isPress) { return; }

        GameObject go = n.sender.gameObject;
        Landmark lm = go.GetComponent<Landmark>();

        if (lm == null)
        {
            Debug.LogWarning("Failed to get landmark component");
            return;
        }

        LandmarkData data = lm.myData;

        foreach (LandmarkData d in _myManager.mySlide.pickModeData.correctLandmarks)
        {
            // Two landmarks count as the same when both frame and parentObjectID match. The label
            // text is not compared.
            if (data.frame == d.frame && data.parentObjectID == d.parentObjectID)
            {
                return;
            }
        }

        _myManager.mySlide.pickModeData.correctLandmarks.Add(data);
        MakeLabel(data.label, true, data, null);
    }

    void MakeLabel(string label, bool isLandmark, LandmarkData landmarkData, string sceneObjectID)
    {
        GameObject go = NGUITools.AddChild(gameObject, pickedObjectLabelPrefab);
        SlideUI_PickObjectLabel comp = go.GetComponent<SlideUI_PickObjectLabel>();

        comp.SetLabel(label);
        comp.isForLandmark = isLandmark;

        if (isLandmark)
        {
            comp.landmarkData = landmarkData;
        }
        else
        {
            comp.objectID = sceneObjectID;
        }

        NestedExpando expando = go.gameObject.GetComponent<NestedExpando>();
        // A new label first takes the next free index; for example, the third label gets index 2.
        // The UpdateUI call below renumbers all labels anyway.
        expando.index = labels.Count;
        expando.TriggerUpdate();

        labels.Add(comp);

        UpdateUI();
    }

    void UpdateUI()
    {
        Color currentColor = (_isToggled) ? toggledColor : normalColor;

        pickObjectBTN.defaultColor = currentColor;
        pickObjectBTN.UpdateColor(false);

        // Example: with no labels, the feedback fills slot 0 and the button gets 1. With three
        // labels, they take 0, 1 and 2 and the button gets 3.
        int currentIndex = 0;

        if (labels.Count == 0)
        {
            noObjectFeedback.SetActive(true);
            currentIndex++;
        }
        else
        {
            noObjectFeedback.SetActive(false);

            foreach (SlideUI_PickObjectLabel l in labels)
            {
                NestedExpando expando = l.gameObject.GetComponent<NestedExpando>();
                expando.index = currentIndex;
                expando.TriggerUpdate();

                currentIndex++;
            }
        }

        NestedExpando expandoPick = pickObjectBTN.gameObject.GetComponent<NestedExpando>();
        expandoPick.index = currentIndex;
        expandoPick.TriggerUpdate();

        // The parent expando refreshes last, after all its children have their new indices.
        NestedExpando expandoSelf = gameObject.GetComponent<NestedExpando>();
        expandoSelf.TriggerUpdate();
    }
}
