/*
 * Represents one slide's row in the slide list. It shows the title or a localized numbered
 * fallback, a mode icon, a focus highlight and a star score, and it forwards clicks, drags and
 * scrolls. The list manager creates it and sets mySlide before Start runs. Start then fetches the
 * score keeper and UI manager from the slide and the list manager from the parent. Score, slide UI
 * and focus changes redraw the row with half-second alpha tweens, while Start draws it instantly.
 * SetTransitionValue lets the manager tilt the row and learn its height.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ObvoRa;
using I2.Loc;

public class SlideListUI_ListItem : MonoBehaviour
{
    public UILabel myLabel;
    public UISprite typeSprite;
    public List<UISprite> hollowStars = new List<UISprite>();
    public List<UISprite> filledStars = new List<UISprite>();
    [HideInInspector]
    public PresenterSlide mySlide;

    PresenterSlide_ScoreKeeper _myScoreKeeper;
    SlideUI_ManageUI _slideUIManager;
    SlideListUI_Manage _listManager;
    UIButton _myButton;

    /// <summary>
    /// The sign of val picks whether the row tilts toward +90 or -90 degrees about the x axis, and
    /// |val| sets how far. The returned height falls from 50 at 0 to 0 at 1; for example, val 0.5
    /// gives about 35.4.
    /// </summary>
    public float SetTransitionValue(float val)
    {
        float invertedVal = -val;
        Quaternion from = Quaternion.identity;
        Quaternion to = Quaternion.AngleAxis(-90f, Vector3.left);
        if (val >= 0)
        {
            to = Quaternion.AngleAxis(90f, Vector3.left);
            invertedVal = val;
        }
        transform.localRotation = Quaternion.Slerp(from, to, invertedVal);
        float offset = 50f * Mathf.Cos(invertedVal * Mathf.PI * 0.5f);
        return offset;
    }

    void Start()
    {
         
        // mySlide must already be assigned. Its GameObject must carry both components, since
        // handlers are attached to them without null checks.
        _myScoreKeeper = mySlide.gameObject.GetComponent<PresenterSlide_ScoreKeeper>();
        _slideUIManager = mySlide.gameObject.GetComponent<SlideUI_ManageUI>();
        _myButton = gameObject.GetComponent<UIButton>();
        _listManager = transform.parent.GetComponent<SlideListUI_Manage>();

        _myScoreKeeper.OnScoreUpdate += HandleOnScoreUpdate;
        _slideUIManager.OnChange += HandleOnSlideUIChange;
        PresenterController.use.OnFocusedSlideChange += HandleOnFocusedSlideChange;
        NotificationCenter.DefaultCenter().AddObserver(this, "NewLanguageSelected");

        UpdateUI(0f);
    }

    void HandleOnFocusedSlideChange(PresenterSlideData_v1 obj)
    {
        UpdateUI(0.5f);
    }

    void OnDestroy()
    {
        _myScoreKeeper.OnScoreUpdate -= HandleOnScoreUpdate;
        _slideUIManager.OnChange -= HandleOnSlideUIChange;
        NotificationCenter.DefaultCenter().RemoveObserver(this, "NewLanguageSelected");
        // The controller may be destroyed before this row at teardown.
        if(PresenterController.use != null)
        {
            PresenterController.use.OnFocusedSlideChange -= HandleOnFocusedSlideChange; 
        }
    }

    void HandleOnSlideUIChange()
    {
        UpdateUI(0.5f);
    }

    void HandleOnScoreUpdate()
    {
        UpdateUI(0.5f);
    }

    void OnClick()
    {
        // Selecting a row posts the same SetToSlide notification the next and previous buttons
        // use.
        NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", mySlide.myData);
    }

    void OnDrag(Vector2 delta)
    {
        _listManager.DragList(delta.y);
    }

    void OnScroll(float delta)
    {
        // Only the sign of the scroll is used, so any positive delta moves the list by one whole
        // step.
        float dir = delta > 0 ? 1 : -1;
        _listManager.BumpList(dir);
    }

    void SetLabel(string title)
    {
        // When the slide has no title, the localized term for "Slide" is used if a key exists for
        // it, otherwise the English word, followed by the one-based index; for example, index 2
        // gives "Slide 3".
        if (!string.IsNullOrEmpty(mySlide.title))
        {
            myLabel.text = mySlide.title;
        }
        else
        {
            string translateKey = ScriptLocalization_CS.GetKeyFromEnglishTerm("Slide",false);
            if(translateKey.Trim().Length > 0)
            {
                string translatedSlideText = ScriptLocalization_CS.Get(translateKey);
                myLabel.text = string.Format(translatedSlideText + " {0}", mySlide.index + 1);
            }
            else
            {
                myLabel.text = string.Format("Slide {0}", mySlide.index + 1);
            }
        }
    }

    /// <summary>
    /// time is the duration of every alpha tween here, and 0 applies the changes instantly.
    /// </summary>
    void UpdateUI(float time)
    {
        //title
        SetLabel(mySlide.title);

        //score/focus
        float o1 = 0.5f;
        float o2 = 0.5f;
        float[] os = new float[3];
        // Assembly slides hide the hollow stars and show the label fully only when completed.
        // Other modes show hollow stars and earned filled stars once completed, and show the label
        // fully when completed or focused. For example, a completed slide with 2 stars gives
        // filled alphas 1, 1, 0.
        bool isSelectType = (mySlide.mode == PresenterSlide.Mode.assembly) ? true : false;
        bool isFocused = (PresenterController.use.focusedSlide == mySlide);
        if (isSelectType)
        {
            // The label's bottom anchor offset is 4 when stars are hidden and 24 when they can
            // show.
            myLabel.bottomAnchor.absolute = 4;
            o2 = 0;
            if (_myScoreKeeper.completed)
            {
                o1 = 1;
            }
        }
        else
        {
            myLabel.bottomAnchor.absolute = 24;
            if (_myScoreKeeper.completed)
            {
                o1 = 1;
                o2 = 1;
                for (int i = 0; i < 3; ++i)
                {
                    os[i] = _myScoreKeeper.stars > i ? 1 : 0;
                }
            }
            else if (isFocused)
            {
                o1 = 1;
            }
        }
        TweenAlpha.Begin(myLabel.gameObject, time, o1);
        foreach (UISprite star in hollowStars)
        {
            TweenAlpha.Begin(star.gameObject, time, o2);
        }
        // filledStars needs at least three entries.
        for (int i = 0; i < 3; ++i)
        {
            TweenAlpha.Begin(filledStars[i].gameObject, time, os[i]);
        }

        //color
        Color defaultColor = new Color(1f, 1f, 1f, 0f);
        // Unfocused rows get a fully transparent button colour, and the focused row gets alpha
        // 0.75.
        if (isFocused)
        {
            defaultColor.a = 0.75f;
        }
        _myButton.defaultColor = defaultColor;
        _myButton.UpdateColor(false);

        //type
        string spriteName = "PresenterMode_Snapshot"; //Default to snapshot.  
        // Modes not matched below keep the snapshot icon.
        if (mySlide.mode == ObvoRa.PresenterSlide.Mode.assembly)
        {
            spriteName = "PresenterMode_Assemble";
        }
        else if (mySlide.mode == ObvoRa.PresenterSlide.Mode.labelMatch)
        {
            spriteName = "PresentorMode_LabelMatch";
        }
        else if(mySlide.mode == ObvoRa.PresenterSlide.Mode.multipleChoice)
        {
            spriteName = "PresenterMode_MultipleChoice";
        }
        else if(mySlide.mode == ObvoRa.PresenterSlide.Mode.objectPick)
        {
            spriteName = "PresenterMode_ObjPick";
        }
        typeSprite.spriteName = spriteName;
        typeSprite.MakePixelPerfect();
    }

    void NewLanguageSelected(Notification n)
    {
        SetLabel(mySlide.title);
    }
}
