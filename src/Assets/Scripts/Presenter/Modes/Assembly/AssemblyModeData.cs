/*
 * Serializable assembly data for a slide: each AssemblyDetails holds the IDs of scene objects
 * forming one target.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AssemblyModeData {
    public int dataVersion = 0;

    public List<AssemblyDetails> details = new List<AssemblyDetails>();

    [System.Serializable]
    public class AssemblyDetails {
        public List<string> myIds = new List<string>();
    }
}
