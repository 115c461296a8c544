/*
 * Component that only stores a public position and a rotation.
 */
using UnityEngine;

public class ExplodePosition : MonoBehaviour {
	
	public Vector3 explodePosition;
	public Quaternion exploreOrientation;
}
