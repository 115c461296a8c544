// Stand-in for the zSpace zView SDK's VirtualCameraAR: the augmented-reality camera component under the zView object.
using UnityEngine;

namespace zSpace.zView
{
    public class VirtualCameraAR : MonoBehaviour
    {
    }
}
