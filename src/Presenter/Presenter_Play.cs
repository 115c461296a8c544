/*
 * Declares an empty Unity component, so attaching it adds no behavior.
 */
using UnityEngine;

public class Presenter_Play : MonoBehaviour
{

}
