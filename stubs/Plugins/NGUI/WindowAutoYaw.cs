// Stand-in for NGUI's example script WindowAutoYaw: turns a window about y by where it sits across the UI camera's view.
using UnityEngine;

public class WindowAutoYaw : MonoBehaviour
{
    public Camera uiCamera;
    public float yawAmount = 20f;

    void Start()
    {
        if (uiCamera == null) uiCamera = NGUITools.FindInParents<Camera>(gameObject);
    }

    void Update()
    {
        if (uiCamera == null) return;
        Vector3 pos = uiCamera.WorldToViewportPoint(transform.position);
        transform.localRotation = Quaternion.Euler(0f, (pos.x * 2f - 1f) * yawAmount, 0f);
    }
}
