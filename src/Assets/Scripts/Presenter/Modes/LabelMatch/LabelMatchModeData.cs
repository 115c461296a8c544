/*
 * Serializable label-match data for a slide: each entry holds the label text and the objects or
 * landmarks it may be dropped on; entries with neither act as false answers.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LabelMatchModeData {
    public int dataVersion = 0;
    
    public List<MatchData> data = new List<MatchData>();

    [System.Serializable]
    public class MatchData {
        public string label = string.Empty;
        public List<string> correctObjectIDs = new List<string>();
        public List<LandmarkData> correctLandmarks = new List<LandmarkData>();
    }
}
