// Stand-in for NGUI's example script WindowDragTilt: tilts a window about z as it is moved sideways, easing back upright.
using UnityEngine;

public class WindowDragTilt : MonoBehaviour
{
    public float degrees = 30f;

    Vector3 mLastPos;
    float mAngle;
    bool mInit;

    void OnEnable()
    {
        mLastPos = transform.position;
        mInit = true;
    }

    void Update()
    {
        if (!mInit) OnEnable();
        Vector3 delta = transform.position - mLastPos;
        mLastPos = transform.position;
        mAngle += delta.x * degrees;
        mAngle = Mathf.Lerp(mAngle, 0f, Mathf.Clamp01(20f * RealTime.deltaTime));
        transform.localRotation = Quaternion.Euler(0f, 0f, -mAngle);
    }
}
