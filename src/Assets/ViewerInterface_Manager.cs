/*
 * Handles the viewer's buttons. Close toggles between viewer and editor mode. Start Over,
 * triggered by a direct call or the "ClickOnStartOver" notification, resets all scores and then,
 * if a first slide exists, posts "SetToSlide" with that slide's data.
 */
using UnityEngine;
using System.Xml.Serialization;
using PelteTo;

public class ViewerInterface_Manager : MonoBehaviour 
{
	void Start () 
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnStartOver");
	}

    public void ClickOnClose()
    {
        ViewerEditorController.use.ToggleMode();
    }

    public void ClickOnStartOver()
    {
        ResetScores();
        if (PresenterController.use.firstSlide != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "SetToSlide", PresenterController.use.firstSlide.myData);
        }
    }

    void ResetScores()
    {   
        ScoreManager.use.ResetAllScores();
    }
}
