/*
 * Builds the list of anatomy object IDs that the builder screen will open, and starts a new
 * session with them. On the first Awake it loads per-system and per-region ID lists from Resources
 * into static fields, so all instances share them. Each "AnatomyBuilderSelectionUpdated"
 * notification rebuilds the selection. An ID is kept only if it is in an enabled region and also
 * in an enabled system, and the count is posted back. "ClickAnatomyBuilderGo" either passes that
 * selection to the unsaved-changes flow or at once clears the session and activates those objects.
 */
using System.Collections.Generic;
using PelteTo;
using System.Linq;
using UnityEngine;

public class AnatomyBuilderObjectController : MonoBehaviour
{
    public static List<string> currentlySelectedIDs = new List<string>();
    /// <summary>
    /// Working lists for one selection update. They are cleared at its start and only read inside
    /// it.
    /// </summary>
    private static List<string> allRegionsSelectedIDs = new List<string>();
    private static List<string> allSystemsSelectedIDs = new List<string>();

    /// <summary>
    /// Each list starts empty and is replaced by the deserialized list from its resource. If the
    /// resource is missing, the list stays empty, and that system or region adds no IDs to a
    /// selection.
    /// </summary>
    private static List<string> skeletalSystemIDs = new List<string>();
    private static List<string> ligamentsSystemIDs = new List<string>();
    private static List<string> muscularSystemIDs = new List<string>();
    private static List<string> nervousSystemIDs = new List<string>();
    private static List<string> circulatorySystemIDs = new List<string>();
    private static List<string> digestiveSystemIDs = new List<string>();
    private static List<string> respiratorySystemIDs = new List<string>();
    private static List<string> urinaryReproductiveSystemIDs = new List<string>();
    private static List<string> lymphaticSystemIDs = new List<string>();
    private static List<string> skinSystemIDs = new List<string>();

    private static List<string> headRegionIDs = new List<string>();
    private static List<string> thoraxRegionIDs = new List<string>();
    private static List<string> abdomenRegionIDs = new List<string>();
    private static List<string> pelvisRegionIDs = new List<string>();
    private static List<string> leftArmRegionIDs = new List<string>();
    private static List<string> rightArmRegionIDs = new List<string>();
    private static List<string> leftLegRegionIDs = new List<string>();
    private static List<string> rightLegRegionIDs = new List<string>();

    /// <summary>
    /// This is static, so only the first instance to wake reads the resources. Every later instance
    /// reuses the same lists for the rest of the run.
    /// </summary>
    private static bool filesReadIn = false;

    /// <summary>
    /// Loads the ID lists before it subscribes, so they are in place by the time a selection update
    /// can arrive. Its handlers are the methods of the same names below.
    /// </summary>
    private void Awake()
    {
        if (!filesReadIn)
        {
            ReadFromResources();
        }

        NotificationCenter.DefaultCenter().AddObserver(this, "AnatomyBuilderSelectionUpdated");
        NotificationCenter.DefaultCenter().AddObserver(this, "ClickAnatomyBuilderGo");
    }

    /// <summary>
    /// Unsubscribes from both notifications so that a destroyed controller is not sent them.
    /// </summary>
    private void OnDestroy()
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, "AnatomyBuilderSelectionUpdated");
        NotificationCenter.DefaultCenter().RemoveObserver(this, "ClickAnatomyBuilderGo");
    }

    /// <summary>
    /// The same step is repeated for ten system files and eight region files. A missing file logs
    /// an error and loading goes on with the next file.
    /// </summary>
    private void ReadFromResources()
    {
        // Resources.Load takes the path under a Resources folder without the file extension and
        // returns null if nothing is found there.
        TextAsset resource = (TextAsset) Resources.Load("Systems/maleSkeleton");
        if (resource == null)
        {
            Debug.LogError("maleSkeleton.xml wasn't found in the Resources");
        }
        else
        {
            // Replaces the whole list rather than adding to it.
            skeletalSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleLigaments");
        if (resource == null)
        {
            Debug.LogError("maleLigaments.xml wasn't found in the Resources");
        }
        else
        {
            ligamentsSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleMuscles");
        if (resource == null)
        {
            Debug.LogError("maleMuscles.xml wasn't found in the Resources");
        }
        else
        {
            muscularSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleNervous");
        if (resource == null)
        {
            Debug.LogError("maleNervous.xml wasn't found in the Resources");
        }
        else
        {
            nervousSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleCirculatory");
        if (resource == null)
        {
            Debug.LogError("maleCirculatory.xml wasn't found in the Resources");
        }
        else
        {
            circulatorySystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleDigestive");
        if (resource == null)
        {
            Debug.LogError("maleDigestive.xml wasn't found in the Resources");
        }
        else
        {
            digestiveSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleRespiratory");
        if (resource == null)
        {
            Debug.LogError("maleRespiratory.xml wasn't found in the Resources");
        }
        else
        {
            respiratorySystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleUrinaryReproductive");
        if (resource == null)
        {
            Debug.LogError("maleUrinaryReproductive.xml wasn't found in the Resources");
        }
        else
        {
            urinaryReproductiveSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleLymphatic");
        if (resource == null)
        {
            Debug.LogError("maleLymphatic.xml wasn't found in the Resources");
        }
        else
        {
            lymphaticSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Systems/maleSkin");
        if (resource == null)
        {
            Debug.LogError("maleSkin.xml wasn't found in the Resources");
        }
        else
        {
            skinSystemIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleHead");
        if (resource == null)
        {
            Debug.LogError("maleHead.xml wasn't found in the Resources");
        }
        else
        {
            headRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleThorax");
        if (resource == null)
        {
            Debug.LogError("maleThorax.xml wasn't found in the Resources");
        }
        else
        {
            thoraxRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleAbdomen");
        if (resource == null)
        {
            Debug.LogError("maleAbdomen.xml wasn't found in the Resources");
        }
        else
        {
            abdomenRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/malePelvis");
        if (resource == null)
        {
            Debug.LogError("malePelvis.xml wasn't found in the Resources");
        }
        else
        {
            pelvisRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleLeftArm");
        if (resource == null)
        {
            Debug.LogError("maleLeftArm.xml wasn't found in the Resources");
        }
        else
        {
            leftArmRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleRightArm");
        if (resource == null)
        {
            Debug.LogError("maleRightArm.xml wasn't found in the Resources");
        }
        else
        {
            rightArmRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleLeftLeg");
        if (resource == null)
        {
            Debug.LogError("maleLeftLeg.xml wasn't found in the Resources");
        }
        else
        {
            leftLegRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }
				
        resource = (TextAsset)Resources.Load("Regions/maleRightLeg");
        if (resource == null)
        {
            Debug.LogError("maleRightLeg.xml wasn't found in the Resources");
        }
        else
        {
            rightLegRegionIDs = Utilities.Deserialize<List<string>>(resource.text);
        }

        // This is set even when some files were missing, so files that failed to load are not
        // tried again in this run.
        filesReadIn = true;
    }

    /// <summary>
    /// Result = (union of enabled regions) ∩ (union of enabled systems), with duplicates removed.
    /// Example: head = {A,B} and thorax = {B,C} are enabled, and skeletal = {B,C,D}. The regions
    /// list is A,B,B,C. B, B and C are found in the systems list, which gives B,B,C, and then B,C
    /// after Distinct. The count posted is 2.
    /// </summary>
    private void AnatomyBuilderSelectionUpdated(Notification n)
    {
        // All three lists are emptied first, so nothing is left over from the previous toggle
        // state. With no region or no system enabled, the result is empty and 0 is posted.
        currentlySelectedIDs.Clear();
        allRegionsSelectedIDs.Clear();
        allSystemsSelectedIDs.Clear();

        if (AnatomyBuilderGUIController.GetHeadRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(headRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetThoraxRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(thoraxRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetAbdomenRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(abdomenRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetPelvisRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(pelvisRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetLeftArmRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(leftArmRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetRightArmRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(rightArmRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetLeftLegRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(leftLegRegionIDs);
        }

        if (AnatomyBuilderGUIController.GetRightLegRegionEnabled())
        {
            allRegionsSelectedIDs.AddRange(rightLegRegionIDs);
        }

        // The skeletal toggle adds both the skeleton list and the ligaments list. No separate
        // toggle controls ligaments.
        if (AnatomyBuilderGUIController.GetSkeletalSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(skeletalSystemIDs);
            allSystemsSelectedIDs.AddRange(ligamentsSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetMuscularSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(muscularSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetNervousSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(nervousSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetCirculatorySystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(circulatorySystemIDs);
        }

        if (AnatomyBuilderGUIController.GetDigestiveSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(digestiveSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetRespiratorySystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(respiratorySystemIDs);
        }

        // The urinary toggle adds the combined urinary/reproductive list.
        if (AnatomyBuilderGUIController.GetUrinarySystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(urinaryReproductiveSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetLympaticSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(lymphaticSystemIDs);
        }

        if (AnatomyBuilderGUIController.GetSkinSystemEnabled())
        {
            allSystemsSelectedIDs.AddRange(skinSystemIDs);
        }

        // Region IDs are the outer loop, so the result keeps the order of the regions.
        // List.Contains is a linear scan, so the cost grows with the size of the regions list
        // times the size of the systems list.
        foreach (string id in allRegionsSelectedIDs)
        {
            if (allSystemsSelectedIDs.Contains(id))
            {
                currentlySelectedIDs.Add(id);
            }
        }

        // Duplicates come from an ID that is in more than one enabled region list. Duplicates in
        // the systems list do not matter because only Contains is used on it.
        currentlySelectedIDs = currentlySelectedIDs.Distinct().ToList();

        // The ID count is sent as the notification data so that listeners can show how many
        // objects are selected.
        NotificationCenter.DefaultCenter().PostNotification(this, "AnatomyBuilderNumObjectsSelected", currentlySelectedIDs.Count);
    }

    /// <summary>
    /// Sets the load trigger before branching, so both the deferred path and the immediate path see
    /// it as a new load.
    /// </summary>
    private void ClickAnatomyBuilderGo(Notification n)
    {
        AnalyticsData.use.currentLoadTrigger = AnalyticsData.LoadTrigger.New;
        // When the unsaved-changes menu is shown, the current selection list is handed to the
        // unsaved controller. This method then does nothing more.
        if (UnsavedController.use.ShowUnsavedMenu())
        {
            UnsavedController.use.StartNewCASessionOnSave(currentlySelectedIDs);
        }
        else
        {
            // Used when no unsaved menu is shown: the new session starts at once.
            CompleteClickAnatomyBuilderGo();
        }
    }

    /// <summary>
    /// Clears the session and marks it as one that can be saved and saved-as. The camera data and
    /// camera are reset and the scene size is updated before the selected IDs become the active
    /// object list. The focus panel is then hidden and the viewer is switched to Editor mode.
    /// </summary>
    private void CompleteClickAnatomyBuilderGo()
    {
        FocusCamera.use.ResetCurrentCameraData();
        SessionManager.use.sessionCanBeSaved = true;
        SessionManager.use.sessionCanBeSavedAs = true;
        SessionManager.use.ClearSession();
		FocusCamera.use.ResetCamera();
		SceneSize.use.UpdateSceneOnLoad();
        // Uses currentlySelectedIDs as it is now, that is, the result of the latest selection
        // update.
        SceneObjectController.use.SetActiveObjectList(currentlySelectedIDs);
		NotificationCenter.DefaultCenter().PostNotification(this, "HideFocusPanel");
	    ViewerEditorController.use.mode = ViewerEditorController.Mode.Editor;
	}
}
