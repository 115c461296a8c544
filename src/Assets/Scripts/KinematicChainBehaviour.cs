/*
 * Places one joint of a Denavit-Hartenberg kinematic chain as a GameObject. Each link builds its
 * local position and rotation from its four parameters plus a joint displacement. In Start a link
 * registers with its mechanism, subscribes to its parent link's move event, attaches follower
 * components to named scene objects and creates child GameObjects for its sub-links, which repeat
 * those steps in their own Start. Setting movement recomputes the pose, notifies followers and
 * then raises OnJointMove, on which each child link reruns MoveJoint so its own followers and
 * children are updated too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[ExecuteInEditMode]
public class DHLink : MonoBehaviour
{
    public enum JointStyle { Rotation, Translation };
    public delegate void OnJointMoveHandler(float movedBy);
    /// <summary>
    /// Raised at the end of every MoveJoint with delta; child links subscribe to it in Start.
    /// </summary>
    public event OnJointMoveHandler OnJointMove;
    /// <summary>
    /// Serializable record that XmlSerializer fills from mechanism files; subLinks nests
    /// recursively, so one record describes a whole sub-tree of links.
    /// </summary>
    [System.Serializable]
    public class DHLinkData
    {
        public string myName;
        public bool isRotation;
        public float a;
        public float alpha;
        public float theta;
        public float d;
        /// <summary>
        /// Names of GameObjects, searched among the children of the mechanism's parent, that get a
        /// KinematicChain_Follower tracking this link.
        /// </summary>
        public List<string> linkedObjects = new List<string>();
        public List<DHLinkData> subLinks = new List<DHLinkData>();
    }
    public DHLinkData myData;
    public DHMechanism myMechanism;
    /// <summary>
    /// Chooses whether the joint displacement is added to theta (rotation, degrees) or to d
    /// (translation).
    /// </summary>
    public bool isRotation = true;
    private DHLink parentLink;
    /// <summary>
    /// Enum view over isRotation; every value other than Rotation sets translation.
    /// </summary>
    public JointStyle jointStyle
    {
        get
        {
            if (isRotation)
            {
                return JointStyle.Rotation;
            }
            return JointStyle.Translation;
        }
        set
        {
            if (value == JointStyle.Rotation)
            {
                isRotation = true;
            }
            else
            {
                isRotation = false;
            }
        }
    }

    private List<KinematicChain_Follower> myFollowers = new List<KinematicChain_Follower>();
    private float _a;
    private float _alpha;
    private float _theta;
    private float _d;
    /// <summary>
    /// Joint displacement; for rotation joints the setter wraps it into the range 0 to 360, while
    /// translation joints are left unbounded.
    /// </summary>
    private float _movement;
    /// <summary>
    /// Change recorded by the last movement assignment, before wrapping; it is passed to
    /// OnJointMove subscribers.
    /// </summary>
    private float delta;
    public float a
    {
        get { return _a; }
        set
        {
            _a = value;
            // Each parameter setter resets movement to 0 and rewrites the zero-displacement pose,
            // so changing a, alpha, theta or d discards any current joint motion.
            UpdateDHParameters();
        }
    }
    public float alpha
    {
        get { return _alpha; }
        set
        {
            _alpha = value;
            UpdateDHParameters();
        }
    }
    public float theta
    {
        get { return _theta; }
        set
        {
            _theta = value;
            UpdateDHParameters();
        }
    }
    public float d
    {
        get { return _d; }
        set
        {
            _d = value;
            UpdateDHParameters();
        }
    }
    public float movement
    {
        get
        {
            return _movement;
        }
        set
        {
            // Equal values are ignored, so reassigning the same movement neither moves the joint
            // nor raises OnJointMove.
            if (value != _movement)
            {
                // Delta is taken before wrapping: going from 350 to 370 records delta 20 and
                // stores 10.
                delta = value - _movement;
                _movement = value;
                if (isRotation)
                {
                    while (_movement > 360f)
                    {
                        _movement -= 360f;
                    }
                    // Negative angles wrap upward, so -30 becomes 330.
                    while (_movement < 0)
                    {
                        _movement += 360;
                    }
                }
                MoveJoint();
            }
        }
    }

    private void Setup()
    {
        // Runs from Start, after the creator has assigned myData and myMechanism.
        gameObject.name = myData.myName;
        a = myData.a;
        alpha = myData.alpha;
        theta = myData.theta;
        d = myData.d;
        // isRotation is copied after the four parameter setters have already computed a pose, so
        // the extra UpdateDHParameters call below recomputes it with the right joint type.
        isRotation = myData.isRotation;
        UpdateDHParameters();
        //Looks up the linked objects from the instance version of the parent. Prefabs doesn't have a hierarchy.
        foreach (string found in myData.linkedObjects)
        {
            // Follower targets are looked up under the mechanism's parent, so the mechanism must
            // have a parent transform.
            Transform foundTr = myMechanism.transform.parent.FindChild(found);
            if (foundTr == null)
            {
                Debug.Log("Could not find child for mechanism: " + found);
                continue;
            }
            // Inactive targets are skipped and get no follower.
            if (foundTr.gameObject.activeSelf == false)
            {
                continue;
            }
            KinematicChain_Follower follower = foundTr.gameObject.AddComponent<KinematicChain_Follower>();
            follower.myReference = this.transform;
            myFollowers.Add(follower);
        }

        // Each sub-link becomes a child GameObject; its own Start later registers it, subscribes
        // to this link's OnJointMove and runs Setup, building the tree one level at a time.
        foreach (DHLinkData subLinkData in myData.subLinks)
        {
            GameObject newLinkObject = new GameObject(subLinkData.myName);
            newLinkObject.transform.parent = this.transform;
            DHLink link = newLinkObject.AddComponent<DHLink>();
            link.myMechanism = myMechanism;
            link.myData = subLinkData;
        }
    }

    /// <summary>
    /// Builds the standard DH matrix Rot_z(theta) Trans_z(d) Trans_x(a) Rot_x(alpha), with the
    /// displacement added to theta or d by joint type. Example: theta 90, alpha 0, a 2, d 1 and a
    /// rotation displacement of 0 give translation column (0, 2, 1).
    /// </summary>
    private Matrix4x4 DHTransform(float jointDisplacement)
    {
        Matrix4x4 dhMatrix = new Matrix4x4();
        float thatTheta = theta;
        float thatD = d;
        if (isRotation)
        {
            thatTheta += jointDisplacement;
        }
        else
        {
            thatD += jointDisplacement;
        }
        dhMatrix.m00 = Mathf.Cos(thatTheta * Mathf.Deg2Rad);
        dhMatrix.m01 = -1 * Mathf.Sin(thatTheta * Mathf.Deg2Rad) * Mathf.Cos(alpha * Mathf.Deg2Rad);
        dhMatrix.m02 = Mathf.Sin(thatTheta * Mathf.Deg2Rad) * Mathf.Sin(alpha * Mathf.Deg2Rad);
        dhMatrix.m03 = a * Mathf.Cos(thatTheta * Mathf.Deg2Rad);
        dhMatrix.m10 = Mathf.Sin(thatTheta * Mathf.Deg2Rad);
        dhMatrix.m11 = Mathf.Cos(thatTheta * Mathf.Deg2Rad) * Mathf.Cos(alpha * Mathf.Deg2Rad);
        dhMatrix.m12 = -1 * Mathf.Cos(thatTheta * Mathf.Deg2Rad) * Mathf.Sin(alpha * Mathf.Deg2Rad);
        dhMatrix.m13 = a * Mathf.Sin(thatTheta * Mathf.Deg2Rad);
        dhMatrix.m20 = 0;
        dhMatrix.m21 = Mathf.Sin(alpha * Mathf.Deg2Rad);
        dhMatrix.m22 = Mathf.Cos(alpha * Mathf.Deg2Rad);
        dhMatrix.m23 = thatD;
        dhMatrix.m30 = 0;
        dhMatrix.m31 = 0;
        dhMatrix.m32 = 0;
        dhMatrix.m33 = 1;
        return dhMatrix;
    }

    /// <summary>
    /// Writes the pose for the current displacement, then notifies followers, then child links
    /// through OnJointMove.
    /// </summary>
    public void MoveJoint()
    {
        Matrix4x4 dhMatrix = DHTransform(_movement);
        // The fourth column holds the translation; its w component is dropped on conversion to a
        // Vector3.
        transform.localPosition = dhMatrix.GetColumn(3);
        Quaternion fromMatrix;
        // Quaternion magnitudes come from the diagonal; Max(0, ...) stops rounding from making a
        // square-root argument slightly negative. Example: 90 degrees about z gives diagonal 0, 0,
        // 1, so w and z are each sqrt(2)/2 and x and y are 0.
        fromMatrix.w = Mathf.Sqrt(Mathf.Max(0, 1 + dhMatrix[0, 0] + dhMatrix[1, 1] + dhMatrix[2, 2])) / 2;
        fromMatrix.x = Mathf.Sqrt(Mathf.Max(0, 1 + dhMatrix[0, 0] - dhMatrix[1, 1] - dhMatrix[2, 2])) / 2;
        fromMatrix.y = Mathf.Sqrt(Mathf.Max(0, 1 - dhMatrix[0, 0] + dhMatrix[1, 1] - dhMatrix[2, 2])) / 2;
        fromMatrix.z = Mathf.Sqrt(Mathf.Max(0, 1 - dhMatrix[0, 0] - dhMatrix[1, 1] + dhMatrix[2, 2])) / 2;
        // Signs come from the off-diagonal differences while w stays non-negative; Mathf.Sign
        // returns 1 for zero, so a zero component keeps a positive sign. In the 90 degree example
        // m10 - m01 = 2, so z stays positive.
        fromMatrix.x *= Mathf.Sign(fromMatrix.x * (dhMatrix[2, 1] - dhMatrix[1, 2]));
        fromMatrix.y *= Mathf.Sign(fromMatrix.y * (dhMatrix[0, 2] - dhMatrix[2, 0]));
        fromMatrix.z *= Mathf.Sign(fromMatrix.z * (dhMatrix[1, 0] - dhMatrix[0, 1]));
        transform.localRotation = fromMatrix;

        // Followers are updated before child links, so they see this link's new transform.
        foreach (KinematicChain_Follower follower in myFollowers)
        {
            follower.OnReferenceMove();
        }

        if (OnJointMove != null)
        {
            // When MoveJoint runs because a parent moved, this passes the delta from this link's
            // own last movement change, not the parent's.
            OnJointMove(delta);
        }
    }

    private void UpdateDHParameters()
    {
        // Resetting movement runs MoveJoint only if the displacement was non-zero; the zero pose
        // is then written directly below.
        movement = 0;
        Matrix4x4 dhMatrix = DHTransform(0);

        //Convert to quaternion. We need to do this because if we just set the local rotation using the matrix we actually set it in global space because of floating point errors.
        transform.localPosition = dhMatrix.GetColumn(3);
        Quaternion fromMatrix;
        fromMatrix.w = Mathf.Sqrt(Mathf.Max(0, 1 + dhMatrix[0, 0] + dhMatrix[1, 1] + dhMatrix[2, 2])) / 2;
        fromMatrix.x = Mathf.Sqrt(Mathf.Max(0, 1 + dhMatrix[0, 0] - dhMatrix[1, 1] - dhMatrix[2, 2])) / 2;
        fromMatrix.y = Mathf.Sqrt(Mathf.Max(0, 1 - dhMatrix[0, 0] + dhMatrix[1, 1] - dhMatrix[2, 2])) / 2;
        fromMatrix.z = Mathf.Sqrt(Mathf.Max(0, 1 - dhMatrix[0, 0] - dhMatrix[1, 1] + dhMatrix[2, 2])) / 2;
        fromMatrix.x *= Mathf.Sign(fromMatrix.x * (dhMatrix[2, 1] - dhMatrix[1, 2]));
        fromMatrix.y *= Mathf.Sign(fromMatrix.y * (dhMatrix[0, 2] - dhMatrix[2, 0]));
        fromMatrix.z *= Mathf.Sign(fromMatrix.z * (dhMatrix[1, 0] - dhMatrix[0, 1]));
        transform.localRotation = fromMatrix;
    }

    /// <summary>
    /// A parent's motion makes this link rewrite its local pose and pass the notification on to its
    /// own followers and children.
    /// </summary>
    private void OnParentMove(float moveBy)
    {
        MoveJoint();
    }

    // Use this for initialization
    void Start()
    {
        myMechanism.RegisterLink(this);
        // Links expect a parent transform; only a parent that is itself a DHLink is subscribed to.
        parentLink = transform.parent.GetComponent<DHLink>();
        if (parentLink != null)
        {
            parentLink.OnJointMove += OnParentMove;
        }
        Setup();
    }
}
