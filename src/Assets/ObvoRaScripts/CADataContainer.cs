/*
 * Attaches one object's CAData to a GameObject as a serialized field.
 */
using UnityEngine;

public class CADataContainer : MonoBehaviour {
    public CAData myData;//xmlable
}
