/*
 * At start, sets the screen to the largest width and the largest height among the supported
 * resolutions. It goes fullscreen unless the display manager says to stay windowed.
 */
using UnityEngine;
using PelteTo;

public class ForceFullscreen : MonoBehaviour
{
    void Start()
    {
        Resolution[] resolutions = Screen.resolutions;

        // Indexing element 0 throws if the resolution list is empty.
        Resolution optimalResolution = resolutions[0];

        // Width and height are maximised separately, so the final pair can come from different
        // entries.
        foreach (var res in Screen.resolutions)
        {
            optimalResolution.width = Mathf.Max(optimalResolution.width, res.width);
            optimalResolution.height = Mathf.Max(optimalResolution.height, res.height);
        }

        Screen.SetResolution(optimalResolution.width, optimalResolution.height, !DisplayManager.use.isAlwaysWindowed);
    }

}
