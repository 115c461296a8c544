/*
 * Moves a slice plane along its parent rig, between the rig origin and the rig's maxPoint, driven
 * by a 0–1 percent. Update eases percent toward desiredPercent, and the percent setter moves the
 * transform whenever the clamped value changes. Press and drag are accepted only while the rig is
 * selected. They project the pointer onto a camera-facing plane and write the resulting fraction
 * to DicomController.use.percent, not to this component. Rig state changes switch the button
 * between disabled, unselected colour and selected colour.
 */
using UnityEngine;
using PelteTo;

namespace MelreVan {
    public class Dicom_SlicePlane : MonoBehaviour {
        public float desiredPercent = 0;
        float _percent = 0;
        float _interpSpeed = 10;
        /// <summary>
        /// Clamped to 0..1, and an unchanged value skips SetPlanePosition. SetPlanePosition reads
        /// _myRig, which is assigned only in Start.
        /// </summary>
        public float percent {
            get { return _percent; }
            set {
                var _newValue = Mathf.Clamp(value, 0, 1);

                if(_percent != _newValue) {
                    _percent = _newValue;
                    SetPlanePosition();
                }
            }
        }
        Color selectedColor;
        Color unselectedColor;
        UIButton _myButton;

        DicomSliceRig _myRig;

        /// <summary>
        /// Set by a successful press pick and cleared on release; OnDrag ignores movement while it
        /// is false.
        /// </summary>
        bool _isDragging = false;

        Plane pickPlane;
        float initialPickZ;
        float initialPlaneZ;

        void OnPress(bool isPress) {
            if(_myRig.currentState != DicomSliceRig.State.selected) {
                return;
            }

            if(isPress) {
                initialPlaneZ = transform.localPosition.z;

                // The pick plane passes through the rig origin and faces along the camera's view
                // direction. It is fixed at press time, so every drag ray in this gesture is
                // measured against the same surface.
                pickPlane = new Plane(Camera.main.transform.forward, transform.parent.position);

                Ray pickRay;
                if(zSpaceController.isUsingZSpace) {
                    pickRay = zSpaceStylus.use.stylusRay;
                } else {
                    pickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                }

                float rayDistance;
                if(pickPlane.Raycast(pickRay, out rayDistance)) {
                    Vector3 planePoint = pickRay.GetPoint(rayDistance);
                    Vector3 localPlanePoint = transform.parent.InverseTransformPoint(planePoint);
                    // Only the parent-space z of the hit is kept. OnDrag moves the plane by the
                    // change in this z, so the plane does not jump to where the pointer first hit.
                    initialPickZ = localPlanePoint.z;

                    _isDragging = true;
                } else {
                    Debug.Log("No Pick");
                }
            } else {
                _isDragging = false;
            }
        }

        void OnDrag(Vector2 delta) {
            if(!_isDragging) {
                return;
            }

            Ray pickRay;
            if(zSpaceController.isUsingZSpace) {
                pickRay = zSpaceStylus.use.stylusRay;
            } else {
                pickRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            }

            float rayDistance;
            if(!pickPlane.Raycast(pickRay, out rayDistance)) {
                Debug.Log("No Pick");
                return;
            }
            
            Vector3 planePoint = pickRay.GetPoint(rayDistance);
            Vector3 localPlanePoint = transform.parent.InverseTransformPoint(planePoint);

            float deltaZ = localPlanePoint.z - initialPickZ;

            float newZ = initialPlaneZ + deltaZ;

            // Example: the plane starts at z 0.5, the pick z moves from 1.0 to 1.4 and maxPoint z
            // is 2, so newZ is 0.9 and the fraction is 0.45. maxPoint's local z must be nonzero.
            float newPercent = newZ / _myRig.maxPoint.localPosition.z;

            DicomController.use.percent = Mathf.Clamp(newPercent, 0, 1);
        }

        void SetPlanePosition() {
            // Percent 0 puts the plane at the parent origin and 1 at maxPoint's local position,
            // with linear steps in between.
            transform.localPosition = Vector3.Lerp(Vector3.zero, _myRig.maxPoint.localPosition, percent);
        }

        void HandleOnRigStateUpdate() {
            if(_myRig.currentState == DicomSliceRig.State.hidden) {
                _myButton.isEnabled = false;
            } else if (_myRig.currentState == DicomSliceRig.State.shown) {
                _myButton.isEnabled = true;
                _myButton.defaultColor = unselectedColor;
                _myButton.UpdateColor(false);

            } else if(_myRig.currentState == DicomSliceRig.State.selected) {
                _myButton.isEnabled = true;
                _myButton.defaultColor = selectedColor;
                _myButton.UpdateColor(false);

            }
        }

        // Use this for initialization
        void Start() {
            _myRig = transform.parent.GetComponent<DicomSliceRig>();
            _myButton = GetComponent<UIButton>();

            // Both colours are read before HandleOnRigStateUpdate overwrites defaultColor. The
            // original default becomes the unselected colour and the pressed colour becomes the
            // selected one.
            selectedColor = _myButton.pressed;
            unselectedColor = _myButton.defaultColor;

            desiredPercent = percent;

            _myRig.OnStateUpdate += HandleOnRigStateUpdate;
            HandleOnRigStateUpdate();
        }

        // Update is called once per frame
        void Update() {
            if(desiredPercent != percent) {
                // Each frame closes deltaTime × 10 of the gap, so at 0.016 s a gap of 1 shrinks to
                // 0.84. Once the gap is under 0.01 the value snaps to the target.
                if(Mathf.Abs(desiredPercent - percent) < 0.01f) {
                    percent = desiredPercent;
                } else {

                    percent = Mathf.Lerp(percent, desiredPercent, Time.deltaTime * _interpSpeed);
                }
            }
        }
    }
}
