/*
 * Holds a chunk name as a serialized field on a GameObject.
 */
using UnityEngine;

public class ManageAnatomyChunk : MonoBehaviour {

	public string chunkName;
}
