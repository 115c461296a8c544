using UnityEngine;

public class ThreePointLighting : MonoBehaviour {
	
	public Light BackLight;
	public Light FillLight;
	public Light KeyLight;
	
	// Use this for initialization
	void Start () {
	}
}
