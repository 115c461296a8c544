// Stand-in for the UnityEngine.Windows namespace (Windows Store file helpers): only imported by the code, so it holds nothing public.
namespace UnityEngine.Windows
{
    internal static class Placeholder { }
}
