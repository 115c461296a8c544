/*
 * Declares an empty MonoBehaviour component with no behaviour of its own.
 */
using UnityEngine;
using zSpace.zView;

public class zViewKeyboardAndDebugUI : MonoBehaviour
{
}
