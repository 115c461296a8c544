// Stand-in for MaterialUI's MaterialCheckbox: the labels shown beside the Toggle on its object when on and when off.
using UnityEngine;

namespace MaterialUI
{
    public class MaterialCheckbox : MonoBehaviour
    {
        public string toggleOnLabel;
        public string toggleOffLabel;
    }
}
