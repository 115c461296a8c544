/*
 * Declares an empty component that has no behaviour.
 */
using UnityEngine;

public class Quiz_AddButton : MonoBehaviour 
{
}
