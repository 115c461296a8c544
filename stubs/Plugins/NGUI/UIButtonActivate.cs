// Stand-in for NGUI's UIButtonActivate: activates (or deactivates) its target when clicked.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick() { if (target != null) target.SetActive(state); }
}
