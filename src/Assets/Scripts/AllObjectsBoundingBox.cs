/*
 * Computes an axis-aligned box around the active, enabled renderers on the "Anatomy" layer. It can
 * draw that box as debug lines in the editor and ease the focus camera to frame it. The `use`
 * accessor creates one instance on demand by adding this component to `rootGO`.
 * `GetCurrentBoundingBox` fills the shared `allObjsBoundingBox` field and its cached corners,
 * which `DrawBox` and `FocusCameraOnCurrentBoundingBox` then read. Framing the box runs as a
 * two-second coroutine that drives `PelteTo.FocusCamera.use` every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ObvoRa;

public class AllObjectsBoundingBox : SpawnedSingleton
{
    /// <summary>
    /// Cached instance; it stays null until `Init` manages to add the component.
    /// </summary>
    private static AllObjectsBoundingBox _use = null;
    public bool drawBoxInEditor = false;

    private Bounds allObjsBoundingBox;
    private Vector3 v3FrontTopLeft;
    private Vector3 v3FrontTopRight;
    private Vector3 v3FrontBottomLeft;
    private Vector3 v3FrontBottomRight;
    private Vector3 v3BackTopLeft;
    private Vector3 v3BackTopRight;
    private Vector3 v3BackBottomLeft;
    private Vector3 v3BackBottomRight;

    private Color color = Color.green;

    /// <summary>
    /// Returns null while `rootGO` is null, because `Init` then creates nothing and the next access
    /// tries again.
    /// </summary>
    public static AllObjectsBoundingBox use
    {
        get
        {
            if (_use == null)
            {
                Init();
            }

            return _use;
        }
    }

    public static void Init()
    {
        if (_use == null)
        {
            if (rootGO == null)
            {
                return;
            }

            // Runs at most once per cached instance; later calls see `_use` set and return.
            _use = rootGO.AddComponent<AllObjectsBoundingBox>();
        }
    }

    /// <summary>
    /// Seeds the box from the first qualifying renderer, then grows it over every qualifying
    /// renderer that carries a `PelteTo.SceneObject`. The seed renderer does not need that
    /// component, so it is always inside the result.
    /// </summary>
    public Bounds GetCurrentBoundingBox()
    {
        Renderer[] allRenderers = GameObject.FindObjectsOfType(typeof(Renderer)) as Renderer[];

        bool renderBoundNotFound = true;

        //Find the starting bounding box that we will build from
        foreach (Renderer rend in allRenderers)
        {
            if (rend.gameObject.activeSelf && rend.enabled)
            {
                if (rend.gameObject.layer == LayerMask.NameToLayer("Anatomy"))
                {
                    allObjsBoundingBox = new Bounds(rend.bounds.center, rend.bounds.size);
                    renderBoundNotFound = false;
                    break;
                }
            }

        }

        // With no qualifying renderer this returns a unit box at the origin. The
        // `allObjsBoundingBox` field keeps its previous value, and the corners are not
        // recalculated.
        if (renderBoundNotFound)
        {
            Debug.LogWarning("Couldn't find a starting bounding box / AllObjectsBoundingBox");
            return new Bounds(Vector3.zero, Vector3.one);
        }


        //Iterate over all the objects, and expand the bounding box
        foreach (Renderer rend in allRenderers)
        {
            if (rend.enabled && rend.gameObject.activeSelf)
            {
                if (rend.gameObject.layer == LayerMask.NameToLayer("Anatomy"))
                {
                    if (rend.gameObject.GetComponent<PelteTo.SceneObject>())
                    {
                        allObjsBoundingBox.Encapsulate(rend.bounds);
                    }
                }
            }
        }

        // Refreshes the cached corners so `DrawBox` shows the box that was just computed.
        CalcPositons();
        return allObjsBoundingBox;
    }

    public void FocusCameraOnCurrentBoundingBox()
    {
        // The return value is ignored; the lines below read the `allObjsBoundingBox` field that
        // this call updated.
        GetCurrentBoundingBox();

        //Determine the distance we need to be away from the object by scanning the y extents
        float finalDist = (5.629f * allObjsBoundingBox.extents.y) + .223f;

        StartCoroutine(SetCameraSmooth(finalDist, allObjsBoundingBox.center));
    }

    public void SetDrawBoxInEditor(bool valueToSet)
    {
        drawBoxInEditor = valueToSet;
    }

    public void SetColorOfBox(Color colorToSet)
    {
        color = colorToSet;
    }

    /// <summary>
    /// `Debug.DrawLine` lines last one frame, so the corners are recomputed and redrawn every frame
    /// while the flag is on in the editor.
    /// </summary>
    void Update()
    {
        if (drawBoxInEditor)
        {
            if (Application.isEditor)
            {
                CalcPositons();
                DrawBox();
            }
        }
    }

    /// <summary>
    /// Builds the eight corners as center ± extents on each axis, with "front" meaning -z. Each
    /// corner then goes through this object's `TransformPoint`, so an identity transform leaves
    /// them unchanged. Example: center (0,0,0) and extents (1,2,3) give front top left (-1,2,-3).
    /// </summary>
    private void CalcPositons()
    {
        // Cache the bounds' parameters
        Vector3 b_center = allObjsBoundingBox.center;
        Vector3 b_extents = allObjsBoundingBox.extents;

        // Store all eight corners of the bounds
        v3FrontTopLeft = new Vector3(b_center.x - b_extents.x, b_center.y + b_extents.y, b_center.z - b_extents.z);  // Front top left corner
        v3FrontTopRight = new Vector3(b_center.x + b_extents.x, b_center.y + b_extents.y, b_center.z - b_extents.z);  // Front top right corner
        v3FrontBottomLeft = new Vector3(b_center.x - b_extents.x, b_center.y - b_extents.y, b_center.z - b_extents.z);  // Front bottom left corner
        v3FrontBottomRight = new Vector3(b_center.x + b_extents.x, b_center.y - b_extents.y, b_center.z - b_extents.z);  // Front bottom right corner
        v3BackTopLeft = new Vector3(b_center.x - b_extents.x, b_center.y + b_extents.y, b_center.z + b_extents.z);  // Back top left corner
        v3BackTopRight = new Vector3(b_center.x + b_extents.x, b_center.y + b_extents.y, b_center.z + b_extents.z);  // Back top right corner
        v3BackBottomLeft = new Vector3(b_center.x - b_extents.x, b_center.y - b_extents.y, b_center.z + b_extents.z);  // Back bottom left corner
        v3BackBottomRight = new Vector3(b_center.x + b_extents.x, b_center.y - b_extents.y, b_center.z + b_extents.z);  // Back bottom right corner

        v3FrontTopLeft = transform.TransformPoint(v3FrontTopLeft);
        v3FrontTopRight = transform.TransformPoint(v3FrontTopRight);
        v3FrontBottomLeft = transform.TransformPoint(v3FrontBottomLeft);
        v3FrontBottomRight = transform.TransformPoint(v3FrontBottomRight);
        v3BackTopLeft = transform.TransformPoint(v3BackTopLeft);
        v3BackTopRight = transform.TransformPoint(v3BackTopRight);
        v3BackBottomLeft = transform.TransformPoint(v3BackBottomLeft);
        v3BackBottomRight = transform.TransformPoint(v3BackBottomRight);
    }

    /// <summary>
    /// Draws the 12 edges: four around the front face, four around the back face and four joining
    /// matching corners.
    /// </summary>
    void DrawBox()
    {
        if (drawBoxInEditor)
        {
            Debug.DrawLine(v3FrontTopLeft, v3FrontTopRight, color);
            Debug.DrawLine(v3FrontTopRight, v3FrontBottomRight, color);
            Debug.DrawLine(v3FrontBottomRight, v3FrontBottomLeft, color);
            Debug.DrawLine(v3FrontBottomLeft, v3FrontTopLeft, color);

            Debug.DrawLine(v3BackTopLeft, v3BackTopRight, color);
            Debug.DrawLine(v3BackTopRight, v3BackBottomRight, color);
            Debug.DrawLine(v3BackBottomRight, v3BackBottomLeft, color);
            Debug.DrawLine(v3BackBottomLeft, v3BackTopLeft, color);

            Debug.DrawLine(v3FrontTopLeft, v3BackTopLeft, color);
            Debug.DrawLine(v3FrontTopRight, v3BackTopRight, color);
            Debug.DrawLine(v3FrontBottomRight, v3BackBottomRight, color);
            Debug.DrawLine(v3FrontBottomLeft, v3BackBottomLeft, color);
        }
    }

    /// <summary>
    /// Moves the focus point and distance from the camera's current values to the targets over
    /// about two seconds, applying one step per frame.
    /// </summary>
    private IEnumerator SetCameraSmooth(float finalDist, Vector3 finalCenter)
    {
        float duration = 2.0f;
        float currentTime = 0.0f;
        float startDist = PelteTo.FocusCamera.use.distance;
        Vector3 startCenter = PelteTo.FocusCamera.use.focusPoint;

        while (currentTime < duration)
        {
            // Interpolate distance and focus point
            // smoothout *2 ..

            float percent = currentTime / duration;
            // SmoothStep is applied twice for a softer start and end. At percent 0.25 the first
            // pass gives 0.15625 and the second gives about 0.066; at 0.5 both passes give 0.5.
            float smoothPercent = Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, percent));

            float currentDist = Mathf.Lerp(startDist, finalDist, smoothPercent);
            Vector3 currentCenter = Vector3.Lerp(startCenter, finalCenter, smoothPercent);


            PelteTo.FocusCamera.use.focusPoint = currentCenter;
            PelteTo.FocusCamera.use.SetDistance(currentDist, false);

            // Time advances after the values are applied, so the first frame sets exactly the
            // starting values.
            currentTime += Time.deltaTime;
            yield return null;
        }

        // The loop ends before the blend reaches 1, so the final values are set exactly here. They
        // are then stored as the reset data, keeping the camera's current rotation.
        PelteTo.FocusCamera.use.focusPoint = finalCenter;
        PelteTo.FocusCamera.use.SetDistance(finalDist, false);
        PelteTo.FocusCamera.use.SetCurrentResetCameraData(finalCenter, PelteTo.FocusCamera.use.focusRotation.eulerAngles, finalDist);
    }
}
