using UnityEngine;

public class CheckQuality : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(QualitySettings.GetQualityLevel() != 0)
		{
			QualitySettings.SetQualityLevel(0);
		}
	}
}
