/*
 * Roughly once a second, rebuilds one summary per `AssetName` under the anatomy root and lists the
 * summaries on screen. For each asset it counts its mesh renderers, including inactive ones; the
 * active renderers; those active ones whose center is in the camera view; and whether any active
 * renderer has a callout child.
 */
using UnityEngine;
using System.Collections.Generic;
using PelteTo;

public class SessionTool : MonoBehaviour 
{
    private float count = 0;

	// Use this for initialization
	void Start () 
    {
	}

    /// <summary>
    /// Rebuilt from scratch on every refresh and read by `OnGUI`.
    /// </summary>
    private List<CollectionInfo> CollectionInformation = new List<CollectionInfo>();

    private class CollectionInfo
    {
        public int totalNumObjects = 0;
        public int numActive = 0;
        public int numVisible = 0;
        public bool hasCallout = false;
        public string name = string.Empty;

        public float GetPercentActive()
        {
            // With zero renderers this is 0/0, which gives NaN and prints as NaN.
            return (float)numActive / totalNumObjects;
        }

        public float GetPercentVisible()
        {
            // Divides by the active count, so the visible share is relative to active renderers
            // only; with none active it is NaN.
            return (float)numVisible / numActive;
        }
    }

	// Update is called once per frame
	void Update () 
    {
        count += Time.deltaTime;
        // Resetting to 0 drops any overshoot, so refreshes come at slightly more than one-second
        // intervals.
        if (count > 1)
        {
            count = 0;
            SetupCurrentInfo();
        }
	}

    void OnGUI()
    {
        GUILayout.Space(300);

        foreach(CollectionInfo info in CollectionInformation)
        {
            GUILayout.Label("Active: " + info.GetPercentActive().ToString("P1") + " ... Visible: " + info.GetPercentVisible().ToString("P1") + " ... " + info.name + (info.hasCallout ? " - CALLOUT" : string.Empty));
        }
    }

    private void SetupCurrentInfo()
    {
        CollectionInformation.Clear();
        AssetName[] assetNames = ObvoRa.AnatomyRoot.use.transform.GetComponentsInChildren<AssetName>();
        foreach (AssetName aName in assetNames)
        {
            Debug.Log(aName.gameObject.name);
            CollectionInfo info = new CollectionInfo();
            info.name = aName.assetName;

            MeshRenderer[] ren = aName.gameObject.GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer mRen in ren)
            {
                Vector3 screenPos = PelteTo.FocusCamera.use.focusCamera.WorldToViewportPoint(mRen.bounds.center);
                // Checks only the bounds center against the open viewport range (0,1) on x and y,
                // and requires z > 0 so the point is in front of the camera.
                bool bIsInCamFrustum = (screenPos.z > 0) && (screenPos.x > 0) && (screenPos.x < 1) && (screenPos.y > 0) && (screenPos.y < 1);

                info.totalNumObjects++;
                // A renderer counts as active only if its own object is active and not on the
                // "HiddenAnatomy" layer.
                if (mRen.gameObject.activeSelf && LayerMask.LayerToName(mRen.gameObject.layer) != "HiddenAnatomy")
                {
                    info.numActive++;
                    if (bIsInCamFrustum)
                    {
                        info.numVisible++;
                    }

                    if (mRen.transform.FindChild("Callout(Clone)") != null)
                    {
                        info.hasCallout = true;
                    }
                }

            }





            CollectionInformation.Add(info);
        }

    }
}
