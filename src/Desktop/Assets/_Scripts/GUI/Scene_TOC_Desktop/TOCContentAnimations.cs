/*
 * Sobuku destroys the whole GameObject this component sits on.
 */
using UnityEngine;

public class TOCContentAnimations : MonoBehaviour {
	
	//------------------------------------------------------------
	public void Sobuku()
	{
		Destroy (gameObject);
	}
}
