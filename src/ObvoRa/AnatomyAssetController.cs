/*
 * Declares two MonoBehaviour components that have no fields, methods or behaviour of their own.
 */
using UnityEngine;

using VELLANEX.Security;

using PelteTo;
using FocusPanelLogic;


using TOC;
using SubContentManager;

using System.Xml.Serialization;




public class AnatomyAssetController : MonoBehaviour
{
}

public class OnAnatomyRegister : MonoBehaviour 
{
}
