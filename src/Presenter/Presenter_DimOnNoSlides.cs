/*
 * Shows its label in white at half opacity while the presenter has no slides, and fully opaque
 * otherwise, rechecking on start and on each slide list change.
 */
using UnityEngine;

public class Presenter_DimOnNoSlides : MonoBehaviour
{
    private UILabel myLabel;

	// Use this for initialization
	void Start () 
    {
        myLabel = GetComponent<UILabel>();
        PresenterController.use.OnSlideListChange += SetEnabledState;
        SetEnabledState();
    }

    void SetEnabledState()
    {
        Color c = Color.white;
        if (PresenterController.use.slideCount <= 0)
        {
            c.a = 0.5f;
        }
        myLabel.color = c;
    }
}
