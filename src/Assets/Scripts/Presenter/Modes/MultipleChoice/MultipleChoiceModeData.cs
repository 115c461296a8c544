/*
 * Serializable multiple-choice data for a slide: three answer texts and the index that names the
 * correct one.
 */
using UnityEngine;

[System.Serializable]
public class MultipleChoiceModeData {
    public int dataVersion = 0;
    
    public int correctAnswerIndex = 0;
    public string answer1 = string.Empty;
    public string answer2 = string.Empty;
    public string answer3 = string.Empty;
}
