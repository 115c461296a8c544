using UnityEngine;

public class SlowRotate : MonoBehaviour {
	float mySpeed;

	// Use this for initialization
	void Start () {
		mySpeed = UnityEngine.Random.Range(-3f, 3f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate (0, 0, mySpeed * Time.deltaTime);
	}
}
