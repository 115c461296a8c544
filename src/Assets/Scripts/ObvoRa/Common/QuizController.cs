/*
 * Declares a component type that has no members.
 */
using UnityEngine;
using PelteTo;

public class QuizController : MonoBehaviour
{
}
