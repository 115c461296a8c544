/*
 * Scales this object every late update so it covers a fixed number of screen pixels on the focus
 * camera, whatever its distance from that camera.
 */
using UnityEngine;

public class ConstantSize : MonoBehaviour
{
    public float size;
    Camera pickingCam;
    void LateUpdate()
    {
        if (pickingCam == null)
        {
            if (PelteTo.FocusCamera.use == null)
                return;
            else
                pickingCam = PelteTo.FocusCamera.use.GetComponent<Camera>();
        }

        if (pickingCam == null)
            return;

        // The plane faces the camera and passes through this object, so both rays below are
        // measured at the object's own depth.
        Plane myPlane = new Plane(pickingCam.transform.forward, transform.position);

        // Rays go through pixel (0,0) and pixel (size,0), and the world distance between their
        // hits is how wide `size` pixels are at this depth. For example, size 20 with hits 0.5
        // apart gives a scale of 0.5.
        Ray ray = pickingCam.ScreenPointToRay(Vector3.zero);
        float distance;
        if (!myPlane.Raycast(ray, out distance))
            return;

        Vector3 p1 = ray.GetPoint(distance);

        Vector3 screenPosOffset = new Vector3(size, 0, 0);

        ray = pickingCam.ScreenPointToRay(screenPosOffset);
        if (!myPlane.Raycast(ray, out distance))
            return;
        Vector3 p2 = ray.GetPoint(distance);

        float pickDistance = Vector3.Distance(p1, p2);
        Vector3 desiredScale = pickDistance * Vector3.one;

        // Dividing by the parent and grandparent x-scales makes the world size come out right. For
        // example, parent 2 times grandparent 0.5 is 1, so the scale is unchanged.
        float parentScale = transform.parent.localScale.x * transform.parent.parent.localScale.x;

        desiredScale /= parentScale;




        transform.localScale = desiredScale;

    }
}
