/*
 * Shows the presenter's slide count in its label, set on start and refreshed on every slide list
 * change.
 */
using UnityEngine;

public class Presenter_SlideCount : MonoBehaviour
{

    UILabel myLabel;

    // Use this for initialization
    void Start()
    {
        myLabel = GetComponent<UILabel>();

        PresenterController.use.OnSlideListChange += UpdateLabel;

        UpdateLabel();
    }

    void UpdateLabel()
    {
        int count = PresenterController.use.slideCount;
        myLabel.text = count.ToString();
        myLabel.MarkAsChanged();
    }
}
