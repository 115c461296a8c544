/*
 * Shows progress while this slide's transition plays. On a SetToSlide for this slide, the icons
 * fade out, the collider is disabled and a dial fills over the slide's transition time, after
 * which everything is restored. A SetToSlide arriving mid-transition ends the feedback early, and
 * the coroutine stops when it sees the cleared flag.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObvoRa;

public class Presenter_TransitionFeedback : MonoBehaviour
{
    public List<GameObject> icons;
    public UISprite myDial;
    bool mIsTransitioning = false;
    ObvoRa.PresenterSlide mySlide;
    BoxCollider myCollider;

    void Awake()
    {
        mySlide = GetComponent<ObvoRa.PresenterSlide>();
        myCollider = GetComponent<BoxCollider>();
    }

    void SetToSlide(Notification n)
    {
        PresenterSlideData_v1 data = (PresenterSlideData_v1)n.data;
        bool isInSlide = data.guid.CompareTo(this.mySlide.guid) == 0 ? true : false;
        // A SetToSlide for this same slide during its own transition also finishes it rather than
        // restarting it.
        if (isInSlide && !mIsTransitioning)
        {
            StartCoroutine(ShowTransitionFeedback());
        }
        else if (mIsTransitioning)
        {
            FinishTransition();
        }
    }

    IEnumerator ShowTransitionFeedback()
    {
        mIsTransitioning = true;
        foreach (GameObject go in icons)
        {
            TweenAlpha.Begin(go, 0.2f, 0f);
        }
        myCollider.enabled = false;
        float transitionTime = mySlide.transitionTime;
        float passedtime = 0;
        // Sends OnHover false to this object's components while the collider is off.
        SendMessage("OnHover", false);
        while (passedtime < transitionTime)
        {
            if (mIsTransitioning == false)
            {
                yield break;
            }
            // For example, 1 second into a 4 second transition the dial is a quarter full.
            float percent = passedtime / transitionTime;
            myDial.fillAmount = percent;
            passedtime += RealTime.deltaTime;
            yield return null;
        }
        FinishTransition();
    }

    void FinishTransition()
    {
        mIsTransitioning = false;
        myDial.fillAmount = 0;
        myCollider.enabled = true;
        foreach (GameObject go in icons)
        {
            TweenAlpha.Begin(go, 0.2f, 1.0f);
        }
    }
}
