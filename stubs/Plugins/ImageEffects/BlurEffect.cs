// Stand-in for the legacy Standard Assets image effects: the BlurEffect camera component (nothing is drawn) and the ImageEffects namespace.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
    public int iterations = 3;
}

namespace ImageEffects
{
    internal static class NamespaceMarker { }
}
