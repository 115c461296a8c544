// Stand-in for the zSpace Core SDK's ZCore: no display or tracker, only the state the host or the code sets and plain rig maths over it.
using UnityEngine;

namespace zSpace.Core
{
    public class ZCore : MonoBehaviour
    {
        public enum Eye { Left, Right, Center }
        public enum TargetType { Head, Primary }
        public enum CoordinateSpace { Tracker, Display, World }
        public enum FrustumAttribute { Ipd, ViewerScale, NearClip, FarClip }

        public struct Pose
        {
            public Matrix4x4 Matrix;
            public Pose(Matrix4x4 matrix) { Matrix = matrix; }
        }

        public struct DisplayIntersectionInfo
        {
            public bool Hit;
            public int X;
            public int Y;
            public float Distance;
        }

        public struct TargetVibration
        {
            public TargetType Target;
            public float OnPeriod, OffPeriod, Intensity;
            public int NumTimes;
        }

        // One eye camera of the rig "StereoRig/LeftCamera|RightCamera|CenterCamera" under the ZCore object.
        public class StereoCamera : MonoBehaviour
        {
            public Camera GetCamera()
            {
                Camera camera = GetComponent<Camera>();
                return camera != null ? camera : gameObject.AddComponent<Camera>();
            }
        }

        static readonly string[] EyeNames = { "LeftCamera", "RightCamera", "CenterCamera" };

        // What the hardware would report; the host and tests set these. Poses are in tracker space, which is display space here:
        // metres from the display centre, x right, y up, z into the screen.
        public bool displayHardwarePresent;
        public bool trackingEnabled = true;
        public Vector2 displaySize = new Vector2(0.521f, 0.293f);
        public Vector2 displayNativeResolution = new Vector2(1920f, 1080f);
        public Vector3 displayAngle = new Vector3(90f, 0f, 0f);
        public Vector3 cameraOffset = new Vector3(0f, 0.345f, -0.222f);
        public Matrix4x4 headPose = Matrix4x4.TRS(new Vector3(0f, 0.345f, -0.222f), Quaternion.identity, Vector3.one);
        public Matrix4x4 stylusPose = Matrix4x4.identity;
        public bool[] stylusButtons = new bool[3];
        public bool stylusTapPressed;
        public TargetVibration? lastVibration;

        bool stereoEnabled = true;
        bool mouseEmulationEnabled;
        bool[] targetEnabled = { true, true };
        float[] frustum = { 0.06f, 1f, 0.1f, 1000f };
        int portalMode;
        GameObject currentCameraObject;

        public bool EnableStereo { get { return stereoEnabled; } set { stereoEnabled = value; } }
        public bool EnableMouseEmulation { get { return mouseEmulationEnabled; } set { mouseEmulationEnabled = value; } }
        public float Ipd { get { return GetFrustumAttributeFloat(FrustumAttribute.Ipd); } set { SetFrustumAttribute(FrustumAttribute.Ipd, value); } }
        public float ViewerScale { get { return GetFrustumAttributeFloat(FrustumAttribute.ViewerScale); } set { SetFrustumAttribute(FrustumAttribute.ViewerScale, value); } }
        public GameObject CurrentCameraObject { get { return currentCameraObject; } set { currentCameraObject = value; } }

        void Awake() { StereoRig(); }

        // The rig follows the current camera; each eye sits half the interpupillary distance (scaled) to its side.
        void LateUpdate()
        {
            if (currentCameraObject == null) return;
            Transform rig = StereoRig();
            rig.position = currentCameraObject.transform.position;
            rig.rotation = currentCameraObject.transform.rotation;
            for (int i = 0; i < EyeNames.Length; i++)
                rig.Find(EyeNames[i]).localPosition = GetFrustumViewMatrix((Eye)i).inverse.GetColumn(3);
        }

        Transform StereoRig()
        {
            Transform rig = transform.Find("StereoRig");
            if (rig == null)
            {
                rig = new GameObject("StereoRig").transform;
                rig.SetParent(transform, false);
            }
            foreach (string name in EyeNames)
            {
                if (rig.Find(name) != null) continue;
                var eye = new GameObject(name);
                eye.transform.SetParent(rig, false);
                eye.AddComponent<Camera>();
            }
            return rig;
        }

        public StereoCamera GetStereoCamera(Eye eye)
        {
            GameObject go = StereoRig().Find(EyeNames[(int)eye]).gameObject;
            StereoCamera stereo = go.GetComponent<StereoCamera>();
            return stereo != null ? stereo : go.AddComponent<StereoCamera>();
        }

        public bool IsDisplayHardwarePresent() { return displayHardwarePresent; }
        public bool IsStereoEnabled() { return stereoEnabled; }
        public void SetStereoEnabled(bool enabled) { stereoEnabled = enabled; }
        public bool IsMouseEmulationEnabled() { return mouseEmulationEnabled; }
        public bool IsTrackingEnabled() { return trackingEnabled; }
        public void SetTrackingEnabled(bool enabled) { trackingEnabled = enabled; }
        public void SetTargetEnabled(TargetType target, bool enabled) { targetEnabled[(int)target] = enabled; }

        public void SetFrustumAttribute(FrustumAttribute attribute, float value) { frustum[(int)attribute] = value; }
        public float GetFrustumAttributeFloat(FrustumAttribute attribute) { return frustum[(int)attribute]; }
        /// <summary>
        /// The mode is only stored, and neither matrix method reads it, so setting it leaves the
        /// frustum unchanged here, unlike the SDK, where portal mode changes how the frustum
        /// follows the display.
        /// </summary>
        public void SetFrustumPortalMode(int mode) { portalMode = mode; }

        public Vector3 GetFrustumCameraOffset() { return cameraOffset; }
        public Vector3 GetDisplayAngle() { return displayAngle; }
        public Vector2 GetDisplaySize() { return displaySize; }
        public Vector2 GetDisplayNativeResolution() { return displayNativeResolution; }

        // The eye's view matrix relative to the current camera: its inverse places the eye in the camera's local space.
        public Matrix4x4 GetFrustumViewMatrix(Eye eye)
        {
            float side = eye == Eye.Left ? -0.5f : eye == Eye.Right ? 0.5f : 0f;
            return Matrix4x4.Translate(new Vector3(side * Ipd * ViewerScale, 0f, 0f)).inverse;
        }

        // The eye's off-axis projection through the display's edges, seen from the camera offset's distance and shifted to the eye's side.
        public Matrix4x4 GetFrustumProjectionMatrix(Eye eye)
        {
            float n = GetFrustumAttributeFloat(FrustumAttribute.NearClip), f = GetFrustumAttributeFloat(FrustumAttribute.FarClip);
            float toNear = n / cameraOffset.magnitude, side = (eye == Eye.Left ? -0.5f : eye == Eye.Right ? 0.5f : 0f) * Ipd;
            float l = (-displaySize.x / 2f - side) * toNear, r = (displaySize.x / 2f - side) * toNear, t = displaySize.y / 2f * toNear;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = 2f * n / (r - l); m.m02 = (r + l) / (r - l); m.m11 = n / t;
            m.m22 = (f + n) / (n - f); m.m23 = 2f * f * n / (n - f); m.m32 = -1f;
            return m;
        }

        bool TargetLive(TargetType target) { return trackingEnabled && targetEnabled[(int)target]; }

        public bool IsTargetButtonPressed(TargetType target, int buttonId)
        {
            return target == TargetType.Primary && TargetLive(target) && buttonId >= 0 && buttonId < stylusButtons.Length && stylusButtons[buttonId];
        }

        public bool IsTargetTapPressed(TargetType target) { return target == TargetType.Primary && TargetLive(target) && stylusTapPressed; }

        public Pose GetTargetPose(TargetType target, CoordinateSpace space)
        {
            Matrix4x4 trackerPose = target == TargetType.Head ? headPose : stylusPose;
            return new Pose(GetCoordinateSpaceTransform(CoordinateSpace.Tracker, space) * trackerPose);
        }

        public Matrix4x4 GetCoordinateSpaceTransform(CoordinateSpace from, CoordinateSpace to)
        {
            return ToWorld(to).inverse * ToWorld(from);
        }

        // Display (and tracker) space in the world: the camera sits at cameraOffset from the display centre, scaled by ViewerScale.
        Matrix4x4 ToWorld(CoordinateSpace space)
        {
            if (space == CoordinateSpace.World) return Matrix4x4.identity;
            Matrix4x4 camera = currentCameraObject != null ? currentCameraObject.transform.localToWorldMatrix : Matrix4x4.identity;
            return camera * Matrix4x4.Scale(Vector3.one * ViewerScale) * Matrix4x4.Translate(-cameraOffset);
        }

        // Where the pose's forward ray meets the display plane z = 0, in pixels from the display's top-left corner.
        public DisplayIntersectionInfo IntersectDisplay(Pose pose)
        {
            var info = new DisplayIntersectionInfo();
            Vector3 origin = pose.Matrix.GetColumn(3);
            Vector3 direction = pose.Matrix.GetColumn(2);
            if (Mathf.Abs(direction.z) < 1e-6f) return info;
            float distance = -origin.z / direction.z;
            if (distance < 0f) return info;
            Vector3 p = origin + direction * distance;
            if (Mathf.Abs(p.x) > displaySize.x / 2f || Mathf.Abs(p.y) > displaySize.y / 2f) return info;
            info.Hit = true;
            info.X = (int)((p.x / displaySize.x + 0.5f) * displayNativeResolution.x);
            info.Y = (int)((0.5f - p.y / displaySize.y) * displayNativeResolution.y);
            info.Distance = distance;
            return info;
        }

        /// <summary>
        /// Only records the request in lastVibration for the host or tests to read; the SDK's call
        /// drives the stylus motor, and nothing vibrates here.
        /// </summary>
        public void StartTargetVibration(TargetType target, float onPeriod, float offPeriod, int numTimes, float intensity)
        {
            lastVibration = new TargetVibration { Target = target, OnPeriod = onPeriod, OffPeriod = offPeriod, NumTimes = numTimes, Intensity = intensity };
        }
    }
}
