/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SlideGUI : MonoBehaviour {
}
