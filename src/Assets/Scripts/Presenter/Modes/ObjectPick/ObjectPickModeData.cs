/*
 * Serializable object-pick data for a slide: scene-object IDs and landmarks, any of which counts
 * as a correct pick.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectPickModeData {
    public int dataVersion = 0;
    
    public List<string> correctObjectIDs = new List<string>();
    public List<LandmarkData> correctLandmarks = new List<LandmarkData>();
}
