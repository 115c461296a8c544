/*
 * Declares a component with no fields or behavior.
 */
using UnityEngine;
using PelteTo;

public class AutoScaleVR : MonoBehaviour {

}
