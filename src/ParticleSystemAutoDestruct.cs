using UnityEngine;

public class ParticleSystemAutoDestruct : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Destroy(gameObject, GetComponent<ParticleSystem>().duration);
	}
}
