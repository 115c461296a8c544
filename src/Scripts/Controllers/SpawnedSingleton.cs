using UnityEngine;

/// <summary>
/// The base of the singletons that spawn themselves on first use. They live on the persistent rootGO
/// of PelteTo.Controller, which already keeps that contract, so this is Controller under the name they use.
/// </summary>
public class SpawnedSingleton : PelteTo.Controller
{
}
