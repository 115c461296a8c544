/*
 * While F6 is held on the VR platform, horizontal mouse movement adjusts the stereo effect and
 * posts each new value as VR_SetStereoEffect.
 */
using UnityEngine;
using System.Collections;
using PelteTo;

public class SetEffect_F6 : MonoBehaviour
{
    void Update()
    {
        if (ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.VR)
        {
	        // GetKeyDown starts one coroutine per press, and it runs until the key is released.
	        if (Input.GetKeyDown(KeyCode.F6))
                StartCoroutine(AdjustEffect());
        }

    }

    IEnumerator AdjustEffect()
    {
        // The starting value is read once, so outside changes during the drag are not picked up.
        float effect = VRController.use.stereoEffect;
        float xPos = Input.mousePosition.x;

        while (Input.GetKey(KeyCode.F6))
        {
            float newPos = Input.mousePosition.x;
            if (newPos != xPos)
            {
                float delta = newPos - xPos;
                xPos = newPos;
                // Each pixel moved changes the effect by 0.001, clamped to 0..1. For example, 0.5
                // plus a 200-pixel move right gives 0.7, and a 1000-pixel move would give 1.5,
                // clamped to 1.
                effect += delta * .001f;
                effect = Mathf.Clamp(effect, 0f, 1f);
                NotificationCenter.DefaultCenter().PostNotification(this, "VR_SetStereoEffect", effect);
            }
            yield return null;
        }
    }
}
