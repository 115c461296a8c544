/*
 * Declares an empty MonoBehaviour component holding no state or behaviour.
 */
using UnityEngine;

public class PresenterButton_HighlighWhenSelected : MonoBehaviour {

}
