/*
 * Serializable default data for one anatomy object: label, tags, highlight color, landmarks and
 * localization key, which InitializeData reads when it sets up a scene object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class CAData{
    //default data
    public string defaultLabel;
    [Obsolete("Use Object ID Instead")]
    [HideInInspector]
    public int frameNumber;
    public List<string> tags = new List<string>();
    public Color highlightColor = Color.yellow;
    public List<LandmarkData> landmarks = new List<LandmarkData>();
    [HideInInspector]
    public string goName = string.Empty;
    public string localizationID = string.Empty;

    public CAData(){
    }
    /// <summary>
    /// Tags and landmarks are copied into new lists, so adding or removing entries leaves the
    /// source unchanged. goName and localizationID keep their defaults.
    /// </summary>
    public CAData(CAData copyFrom){
        frameNumber = copyFrom.frameNumber;
        defaultLabel = copyFrom.defaultLabel;
        tags = new List<string>(copyFrom.tags);
        highlightColor = copyFrom.highlightColor;
        landmarks = new List<LandmarkData>(copyFrom.landmarks);
    }
}
