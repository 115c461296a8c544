// Stand-in for UnityEngine.Resolution: a screen resolution (width x height @ refresh rate).
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
}
