/*
 * Turns a loaded anatomy GameObject into a scene object. SetToData tags it and attaches the
 * scene-object components. It then fills the label, appearance, pose, landmarks and callouts from
 * SessionManager's initial session when there is one, and otherwise from the CAData defaults.
 * Session entries are matched against myID, so the helpers depend on myID being set first. A
 * skinned mesh is copied into a static MeshFilter, MeshRenderer and MeshCollider.
 * ApplySceneObjectOnly is a lighter path that only registers the object and marks it active.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;

public class InitializeData : MonoBehaviour {
    public bool hasHighRez = false;
    public string myID;//CA
    /// <summary>
    /// When true, SetToData marks this ID active in SceneObjectController; ApplySceneObjectOnly
    /// always sets it true.
    /// </summary>
    public bool forceActive = false;
    /// <summary>
    /// Assigned only by SetToData, so it stays null on objects set up through ApplySceneObjectOnly.
    /// </summary>
    private CAData myDefaultData;
    private int myFrame = -1;//CA

    /// <summary>
    /// Called by CAAssetBundle during SetReferences. Set local data heres
    /// </summary>
    public void SetToData(CAData myData, string id)
    {
        myDefaultData = myData;
        gameObject.tag = "Anatomy";
        gameObject.layer = LayerMask.NameToLayer("Anatomy");
        // Set before any session lookup, because every SetInitial and GetInitial helper compares
        // session entries against myID.
        myID = id;


        if (forceActive) {
            SceneObjectController.use.SetObjectActiveState (myID, true);
        }
        // Add scene object bits
        SceneObject so = gameObject.AddComponent<SceneObject>();
        so.myID = id;
		gameObject.AddComponent<Appearance>();
		Label l = gameObject.AddComponent<Label>();
		Tags t = gameObject.AddComponent<Tags>();
		gameObject.AddComponent<PositionAndOrientation>();

        // Both branches add the CAData default tags; ResetDefaultTags runs the same loop behind a
        // null check.
        if (!SessionManager.use.hasInitialSession)
        {
            foreach (string tag in myDefaultData.tags)
            {
                TagsController.Instance.AddTagToSceneObjectID(tag, myID);
            }
        }
        else
        {
            ResetDefaultTags();
        }


        //Add landmarks to objects
        Landmarks lm = gameObject.GetComponent<Landmarks>();
        // An existing Landmarks component is reused rather than duplicated.
        if (lm == null)
        {
            lm = gameObject.AddComponent<Landmarks>();
        }
        // to generate callout camera states
        PostInputNotificationOnAnatomy pdn = gameObject.GetComponent<PostInputNotificationOnAnatomy>();
        if (pdn == null)
        {
            pdn = gameObject.AddComponent<PostInputNotificationOnAnatomy>();
        }
        // The CS4 finalize step runs before the appearance, label, pose, landmark and callout
        // steps below.
        if (SessionManager.use.initialSessionIsCS4)
        {
            SessionManager.use.csSession.FinalizeDataForGO(gameObject, id);
        }
        SetInitialAppearance();
		l.localizationID = myData.localizationID;
		// GetInitialLabel may write a name-derived defaultLabel into myDefaultData, so the next
		// line reads that derived value when the data's label was empty.
		l.label = GetInitialLabel();
		l.defaultLabel = myDefaultData.defaultLabel;
		SetInitialPositionAndOrientation();
        // With a session this is a new list of that session's landmarks for myID, possibly empty;
        // without one it is the CAData list itself.
        lm.myLandmarks = GetInitialLandmarks();
        SetInitialCallouts();
		//Make Collider and Renderer From SkinnedMesh if present
        SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        // The skinned mesh's sharedMesh is copied into a MeshFilter, a MeshCollider and a
        // MeshRenderer, and the skinned renderer is then turned off, so the mesh is not drawn
        // twice.
        if (skinnedMeshRenderer != null)
        {
            MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
            if (meshFilter != null)
            {
                meshFilter.mesh = skinnedMeshRenderer.sharedMesh;
            }
            // A collider that is already present is kept as is.
            if (!gameObject.GetComponent<MeshCollider>())
            {
                MeshCollider meshCollider = gameObject.AddComponent<MeshCollider>();
                if (meshCollider != null)
                {
                    meshCollider.sharedMesh = skinnedMeshRenderer.sharedMesh;
                    meshCollider.enabled = true;
                }

            }
            MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // Reading materials (not sharedMaterials) in Unity returns per-renderer instance
                // copies, so the new renderer gets those copies.
                meshRenderer.sharedMaterials = skinnedMeshRenderer.materials;
                meshRenderer.enabled = true;
            }
            skinnedMeshRenderer.enabled = false;
        }

        MeshCollider mc = gameObject.GetComponent<MeshCollider>();
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        // This covers objects without a skinned mesh. After the conversion above, mc is already
        // present and nothing more is added.
        if (mc == null && mf != null)
        {
            mc = gameObject.AddComponent<MeshCollider>();
            mc.sharedMesh = mf.sharedMesh;
        }
    }
    /// <summary>
    /// Called by CAAssetBundle during SetReferences. Set local data heres
    /// </summary>
    public void ApplySceneObjectOnly(string id, bool addAppearance)
    {
        // Only tag, layer, SceneObject and optionally Appearance are set here; myDefaultData,
        // label, tags and landmarks are left untouched.
        gameObject.tag = "Anatomy";
        gameObject.layer = LayerMask.NameToLayer("Anatomy");
        // always on
        forceActive = true;
        // Add scene object bits
        SceneObject so = gameObject.AddComponent<SceneObject>();
        so.myID = id;
        // if true will be intantiated to the scene at start
        myID = id;
        so.forceActive = true;
        // Appearance is added only when requested and the object has a Renderer.
        if(addAppearance && gameObject.GetComponent<Renderer>() != null)
        {
            gameObject.AddComponent<Appearance>();
        }
        // Always true at this point, since forceActive is set above.
        if (forceActive) {
            SceneObjectController.use.SetObjectActiveState (myID, true);
        }
    }

	/// <summary>
	/// Sets the initial position and orientation from the initial session
	/// </summary>
	private void SetInitialPositionAndOrientation()
	{
		if (SessionManager.use.hasInitialSession) {
			foreach (PositionAndOrientationData label in SessionManager.use.initialSession.currentState.positionAndOrientations) {
				// The first entry with a live objectGO and a matching ID wins. The pose is applied
				// through that entry's objectGO, and entries whose objectGO is null are skipped.
				if (label.objectGO != null && label.objectID == myID) {
					label.objectGO.GetComponent<PositionAndOrientation> ().SetPositionAndOrientation (label);
					return;
				}
			}
		}
	}
    /// <summary>
    /// Sets the initial appearance.
    /// </summary>
    private void SetInitialAppearance()
    {
        if (SessionManager.use.hasInitialSession)
        {
            foreach (AppearanceData appearance in SessionManager.use.initialSession.currentState.appearances)
            {
                // Only the first matching appearance is posted, as a SetObjectColor notification.
                if (appearance.objectID == myID)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "SetObjectColor", appearance);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Sets the initial callouts.
    /// </summary>
    private void SetInitialCallouts()
    {
        if (SessionManager.use.hasInitialSession)
        {
            foreach (CalloutData callout in SessionManager.use.initialSession.currentState.callouts)
            {
                // Only the first callout whose parent is myID is posted; any later callouts for
                // the same object are not created here.
                if (callout.parentObjectID == myID)
                {
                    NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", callout);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Gets initial sessions tags on objects
    /// </summary>
    /// <returns>The initial tag list.</returns>
    private List<string> GetInitialTagList()
    {
        if (SessionManager.use.hasInitialSession)
        {
            List<string> tags = new List<string>();
            // Collects the name of every session tag whose ID list contains myID. Without a
            // session, the CAData tag list itself is returned.
            foreach (TagData tat in SessionManager.use.initialSession.tags)
            {
                if (tat.objectIDsWithThisTag.Contains(myID))
                {
                    tags.Add(tat.tagName);
                }
            }
            return tags;
        }
        return myDefaultData.tags;
    }
    /// <summary>
    /// Gets the initial landmarks
    /// </summary>
    /// <returns>The initial landmarks.</returns>
    private List<LandmarkData> GetInitialLandmarks()
    {
        if (SessionManager.use.hasInitialSession)
        {
            // The session replaces the defaults entirely: an object without session landmarks gets
            // an empty list, not its CAData landmarks.
            List<LandmarkData> lms = new List<LandmarkData>();
            foreach (LandmarkData landmark in SessionManager.use.initialSession.allLandmarks)
            {
                if (landmark.parentObjectID == myID)
                {
                    lms.Add(landmark);
                }
            }
            return lms;
        }
        return myDefaultData.landmarks;
    }
    /// <summary>
    /// Gets the initial label for the scene object
    /// </summary>
    /// <returns>The initial label.</returns>
    private string GetInitialLabel()
    {
        // Lookup order: the session label for myID, when there is a session; then the localized
        // text for localizationID; then defaultLabel, which is derived from the GameObject name
        // when empty.
        if (!SessionManager.use.hasInitialSession)
        {
            if (myDefaultData.defaultLabel.Length <= 0)
            {
                myDefaultData.defaultLabel = GetLabelFromObjName(gameObject.name);
            }
            string localizedString = I2.Loc.ScriptLocalization_CS.Get(myDefaultData.localizationID);
            // The lookup result is rejected when empty or equal to the key itself, which is taken
            // as no translation.
            if (!string.IsNullOrEmpty(localizedString) && localizedString != myDefaultData.localizationID){
                return localizedString;
            }
            return myDefaultData.defaultLabel;
		}else{
	        foreach (LabelData label in SessionManager.use.initialSession.currentState.labels)
	        {
	            if (label.objectID == myID)
	            {
	                return label.label;
	            }
	        }
            if (myDefaultData.defaultLabel.Length <= 0)
            {
                myDefaultData.defaultLabel = GetLabelFromObjName(gameObject.name);
            }
            string localizedString = I2.Loc.ScriptLocalization_CS.Get(myDefaultData.localizationID);
            if (!string.IsNullOrEmpty(localizedString) && localizedString != myDefaultData.localizationID){
                return localizedString;
            }
            return myDefaultData.defaultLabel;
		}
    }
    /// <summary>
    /// Gets a clean label from an object name
    /// </summary>
    /// <returns>The label from object name.</returns>
    /// <param name="objName">Object name.</param>
    private string GetLabelFromObjName(string objName)
    {
        // Digits and hyphens are removed first. For example, "rectus_femoris_r 2" becomes
        // "rectus_femoris_r " and, after Trim, "rectus_femoris_r".
        string str2 = System.Text.RegularExpressions.Regex.Replace(objName, @"[\d-]", string.Empty);
        str2 = str2.Trim();
        // The suffix checks run once each, in the fixed order _l, _r, _a, _b, _c, _d, _v. "x_a_l"
        // loses "_l" and then "_a", giving "x", but "x_l_a" loses only "_a" and ends as "X l".
        if (str2.ToLower().EndsWith("_l"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_r"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_a"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_b"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_c"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_d"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        if (str2.ToLower().EndsWith("_v"))
        {
            str2 = str2.Substring(0, str2.Length - 2);
        }
        str2 = str2.Replace("_", " ");
        // Only the first character is uppercased: "rectus femoris" becomes "Rectus femoris". An
        // empty string is returned unchanged.
        str2 = str2.Length > 0 ? str2[0].ToString().ToUpper() + str2.Substring(1) : str2;
        str2 = str2.Trim();
        return str2;
    }
    /// <summary>
    /// Resets the default tags
    /// </summary>
    public void ResetDefaultTags()
    {
        // Null when only ApplySceneObjectOnly has run, in which case no tags are added.
        if (myDefaultData != null)
        {
            foreach (string tag in myDefaultData.tags)
            {
                TagsController.Instance.AddTagToSceneObjectID(tag, myID);
            }
        }
    }
}
