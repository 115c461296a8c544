// Stand-in for UnityEngine.Light: the code only finds lights and switches their objects off; nothing is lit here.
namespace UnityEngine
{
    public class Light : Behaviour { }
}
