/*
 * Keeps a scene object's local position and rotation in line with pose data sent through
 * notifications, and animates it toward a target pose during state transitions. Awake reads the
 * object's ID from its SceneObject component, saves the current transform as the home pose,
 * registers with the controller and subscribes to two notifications. A "DoStateTransition"
 * notification picks this object's entry from the final state, or the home pose if there is none.
 * It then applies that pose at once or lets Update interpolate toward it over the given duration.
 * Every change goes through SetPositionAndOrientation, which filters by ID and raises OnMove with
 * the pose from before the change.
 */
using UnityEngine;

namespace PelteTo
{
    public class PositionAndOrientation : MonoBehaviour
    {
        /// <summary>
        /// Holds the home pose. Awake replaces it with a snapshot of the transform. It is the
        /// target when a transition has no entry for this object, and the reference for
        /// isInDefaultPosAndOri.
        /// </summary>
        private PositionAndOrientationData defaultData = new PositionAndOrientationData();

        public Vector3 homePosition
        {
            get { return defaultData.position; }
            set { defaultData.position = value; }
        }
        public Quaternion homeRotation
        {
            get { return defaultData.rotation; }
            set { defaultData.rotation = value; }
        }
        public PositionAndOrientationData myData
        {
            // Builds a new snapshot of the current local transform on every read, so changing the
            // returned object does not move anything.
            get { return new PositionAndOrientationData(_myID, transform); }
            set {
                // Data carrying another object's ID is ignored.
                if (value.objectID != _myID)
                    return;
                transform.localRotation =  value.rotation;
                transform.localPosition = value.position;
            }
        }

        /// <summary>
        /// Frame number of the last handled transition. Its start value of -1 can never equal
        /// Time.frameCount, so the first transition always runs.
        /// </summary>
        private int _lastStateTransition = -1;
        private string _myID = string.Empty;

        /// <summary>
        /// Listeners receive the local position and rotation from before the change, not the new
        /// pose.
        /// </summary>
        public event System.Action<Vector3, Quaternion> OnMove;

        public bool isInDefaultPosAndOri
        {
            get { return myData.Compare(defaultData); }
        }

        void Awake()
        {
            // A SceneObject component on the same GameObject is required, because the ID read here
            // is what every incoming pose is matched against.
            SceneObject so = GetComponent<SceneObject>();
            _myID = so.myID;

            defaultData = new PositionAndOrientationData(_myID, transform);

            PositionandOrientationController.use.Register(this);
            NotificationCenter.DefaultCenter().AddObserver(this, "SetPositionAndOrientation");
            NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
        }

        void OnDestroy()
        {
            if (PositionandOrientationController.use != null)
            {
                PositionandOrientationController.use.Unregister(this);
            }

            NotificationCenter.DefaultCenter().RemoveObserver(this, "SetPositionAndOrientation");
            NotificationCenter.DefaultCenter().RemoveObserver(this, "DoStateTransition");
        }

        private void SetPositionAndOrientation(Notification n)
        {
            // The notification's data must be a PositionAndOrientationData, or the cast throws.
            PositionAndOrientationData data = (PositionAndOrientationData)n.data;
            SetPositionAndOrientation(data);
        }

        public void SetPositionAndOrientation(PositionAndOrientationData data)
        {
            // Every instance observes the same notification, so this ID check makes each broadcast
            // move only its matching object.
            if (data == null || data.objectID != _myID)
                return;

            Vector3 initalPos = transform.localPosition;
            Quaternion initalRot = transform.localRotation;

            transform.localRotation = data.rotation;
            transform.localPosition = data.position;

            myData.SetFromTransform(transform);

            if (OnMove != null)
                OnMove(initalPos, initalRot);

        }

        void DoStateTransition(Notification n)
        {
            // Handles at most one transition per frame. If the notification arrives twice in the
            // same frame, the second is dropped.
            if (Time.frameCount == _lastStateTransition)
            {
                return;
            }
            _lastStateTransition = Time.frameCount;

            TransitionAnatomyState tempState = (TransitionAnatomyState)n.data;

            // The default target is the home pose. The first final-state entry with this ID
            // replaces it and clears tweeingToHome.
            PositionAndOrientationData newPO = defaultData.Copy();
            tweeingToHome = true;

            foreach (PositionAndOrientationData od in tempState.finalState.positionAndOrientations)
            {
                if (od.objectID == _myID)
                {
                    newPO = od.Copy();
                    tweeingToHome = false;
                    break;
                }
            }

            // When the object already sits at the target, nothing is applied and OnMove does not
            // fire.
            if (myData.Compare(newPO))
            {
                return;
            }

            endPO = newPO;

            if (tempState.doImmediate)
            {
                TweenDone_PO();
            }
            else
            {
                // The start pose is captured once, so every Update interpolates from the same
                // fixed origin.
                startPO = myData.Copy();
                TweenPositionAndOrientation(tempState.transitionDuration);
            }
        }

        /// <summary>
        /// Maps normalized time 0..1 with zero slope at both ends. Halfway through, it returns 0.5.
        /// </summary>
        AnimationCurve curve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
        iTween.EaseType movementET = iTween.EaseType.easeInOutQuad;

        private PositionAndOrientationData startPO;
        private PositionAndOrientationData endPO;
        private bool doTween;
        private float duration;
        private float currentTime;
        private bool tweeingToHome;

        void TweenPositionAndOrientation(float transtionDuration)
        {
            duration = transtionDuration;
            currentTime = 0f;
            doTween = true;
        }

        void Update()
        {
            if (doTween)
            {
                // Example: duration 2 s and currentTime 0.5 s give t = 0.25, which the curve maps
                // to 0.15625. Once currentTime reaches duration, a final call with 1 lands exactly
                // on endPO. A duration of 0 snaps on the first Update.
                if (currentTime < duration)
                {
                    float percent = curve.Evaluate(currentTime / duration);

                    TweeenUpdate_PO(percent);
                    currentTime += Time.deltaTime;

                }
                else
                {
                    TweeenUpdate_PO(1f);
                    doTween = false;
                }
            }
        }

        void TweeenUpdate_PO(float percent)
        {
            Vector3 tempPos = Vector3.Lerp(startPO.position, endPO.position, percent);
            Quaternion tempRot = Quaternion.Slerp(startPO.rotation, endPO.rotation, percent);

            // Each intermediate pose takes its ID from startPO, so it passes the ID filter in
            // SetPositionAndOrientation.
            PositionAndOrientationData tempPOD = new PositionAndOrientationData(startPO.objectID, tempPos, tempRot); 

            SetPositionAndOrientation(tempPOD);
        }

        void TweenDone_PO()
        {
            if (tweeingToHome)
            {
                // When returning home, the target is refreshed from the current home properties.
                endPO.position = homePosition;
                endPO.rotation = homeRotation;
            }

            // Moving to home before applying endPO makes OnMove report the home pose as the
            // starting pose.
            transform.localPosition = homePosition;
            transform.localRotation = homeRotation;

            SetPositionAndOrientation(endPO);
        }
    }
}
