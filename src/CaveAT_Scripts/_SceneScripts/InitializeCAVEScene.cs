/*
 * Sets up the CAVE scene on start. It initializes logging, paths and the collection manager, and
 * adds the wand-follow and home-reset behaviours to the object tagged "AnatomyRoot". Half a second
 * later it applies the injected session text.
 */
using UnityEngine;
using PelteTo;


public class InitializeCAVEScene : MonoBehaviour
{

    // This is injected -- its an XML file that describes particular peels
    public TextAsset initialScene;

    void Start()
    {

        PelteTo.Log.Init();
        PathManager.Init();
        CollectionManager manager = CollectionManager.use;

        GameObject anatomyRoot = GameObject.FindGameObjectWithTag("AnatomyRoot");
        if (anatomyRoot != null)
        {
            anatomyRoot.AddComponent<CAVE_MimicWand>();
            anatomyRoot.AddComponent<CAVE_ReplaceMovedAnatomy>();
        }

        // Invoke looks the method up by name, so renaming LoadSession would stop the load without
        // a compile error.
        Invoke("LoadSession", 0.5f);
        
    }

    void LoadSession()
    {
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.Existing;
        SessionManager.use.ApplySessionString(initialScene.text, false, false, string.Empty);
    }
}
