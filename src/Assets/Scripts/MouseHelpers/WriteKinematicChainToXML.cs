/*
 * Declares a MonoBehaviour that has no members of its own.
 */
using System.Xml.Serialization;
using UnityEngine;

public class WriteMechanismFile : MonoBehaviour
{

}
