// Stand-in for UnityEngine.Canvas and CanvasGroup: uGUI's root and its group alpha and input flags.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>Rebuilds pending layouts; layouts here are applied when they are set, so there is nothing pending.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool interactable { get; set; } = true;
    }
}
