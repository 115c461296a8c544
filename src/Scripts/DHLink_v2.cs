using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DHLink_v2 : MonoBehaviour
{
    public enum JointStyle { Rotation, Translation };

    public delegate void JointMoveHandler();
    public event JointMoveHandler OnJointMove;

    public DHMechanism_v2 myMechanism;

    public bool isRotation = true;
    public JointStyle jointStyle
    {
        get { return isRotation ? JointStyle.Rotation : JointStyle.Translation; }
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

    public bool isEditing { get; set; }
    DHLink_v2 parentLink;

    public float a, alpha, theta, d;

    float _movement;
    public float movement
    {
        get { return _movement; }
        set
        {
            if (myMechanism.objectsAreOnLink)
            {
                return;
            }

            if (myMechanism.pauseMovement)
            {
                return;
            }
            if (value != _movement)
            {
                delta = value - _movement;
                _movement = value;
                if (isRotation)
                {
                    while (_movement > 360)
                    {
                        _movement -= 360;
                    }
                    while (_movement < 0)
                    {
                        _movement += 360;
                    }
                }
                MoveJoint();
            }
        }
    }
    public float delta;
    bool mHasBeenSetup;

    [System.ObsoleteAttribute]
    public List<OriginalPosition> myLinkedObjects = new List<OriginalPosition>();


    public List<GameObject> myFollowers = new List<GameObject>();
    List<KinematicChain_Follower> _myKCFollowers = new List<KinematicChain_Follower>();


    /*!
    * \brief
    * Generates the transformation matrix for a DH link
    * 
    * \param jointDisplacement
    * The displacement from the current state. in deg for rotational joint
    * and m for linear joints
    * 
    * \returns
    * The transformation matrix for a joint with a displacement of jointDisplacement from
    * the current position the theta, a and d are variables describes in the Denavit-
    * Hartenberg
    * 
    */
    Matrix4x4 DHTransform(float jointDisplacement)
    {
        Matrix4x4 m; //4 by 4 matrix

        m = new Matrix4x4();

        float new_theta = theta;
        float new_d = d;

        if (isRotation)
        {
            new_theta += jointDisplacement;
        }
        else
        {
            new_d += jointDisplacement;
        }

        m.m00 = Mathf.Cos(new_theta * Mathf.Deg2Rad);
        m.m01 = -1 * Mathf.Sin(new_theta * Mathf.Deg2Rad) * Mathf.Cos(alpha * Mathf.Deg2Rad);
        m.m02 = Mathf.Sin(new_theta * Mathf.Deg2Rad) * Mathf.Sin(alpha * Mathf.Deg2Rad);
        m.m03 = a * Mathf.Cos(new_theta * Mathf.Deg2Rad);
        m.m10 = Mathf.Sin(new_theta * Mathf.Deg2Rad);
        m.m11 = Mathf.Cos(new_theta * Mathf.Deg2Rad) * Mathf.Cos(alpha * Mathf.Deg2Rad);
        m.m12 = -1 * Mathf.Cos(new_theta * Mathf.Deg2Rad) * Mathf.Sin(alpha * Mathf.Deg2Rad);
        m.m13 = a * Mathf.Sin(new_theta * Mathf.Deg2Rad);
        m.m20 = 0;
        m.m21 = Mathf.Sin(alpha * Mathf.Deg2Rad);
        m.m22 = Mathf.Cos(alpha * Mathf.Deg2Rad);
        m.m23 = new_d;
        m.m30 = 0;
        m.m31 = 0;
        m.m32 = 0;
        m.m33 = 1;



        return m;
    }

    /*!
    * \brief
    * Moves a Link based on the current movement varible
    * 
    * 
    * Moves the link by rotating and or translating the link, Can also
    * notify the KinematicChains that something has moved
    *  
    */
    public void MoveJoint()
    {
        if (!mHasBeenSetup)
        {
            SetupLink();
            if (!mHasBeenSetup)
            {
                return;
            }
        }
        if (isEditing)
        {
            _movement = 0;
        }
        Matrix4x4 m = DHTransform(_movement);
        transform.localPosition = (Vector3)m.GetColumn(3);
        transform.localRotation = MatrixToQuaterion(m);

        foreach (KinematicChain_Follower kcFollower in _myKCFollowers)
        {
            kcFollower.OnReferenceMove();
        }

        if (OnJointMove != null)
        {
            OnJointMove();
        }

        // notify children that they have been move via their DHLinks
        foreach (Transform child in transform)
        {
            child.SendMessage("MoveJoint", SendMessageOptions.DontRequireReceiver);
        }
    }

    Quaternion MatrixToQuaterion(Matrix4x4 m)
    {
        Quaternion q = new Quaternion();
        q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0,0] + m[1,1] + m[2,2])) / 2; // w
        q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0,0] - m[1,1] - m[2,2])) / 2; // x
        q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0,0] + m[1,1] - m[2,2])) / 2; // y
        q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0,0] - m[1,1] + m[2,2])) / 2; // z
        q.x *= Mathf.Sign(q.x * (m[2,1] - m[1,2]));
        q.y *= Mathf.Sign(q.y * (m[0,2] - m[2,0]));
        q.z *= Mathf.Sign(q.z * (m[1,0] - m[0,1]));
        return q;
    }

    void OnParentMove(float moveBy)
    {
        MoveJoint();
    }
    /*!
    * \brief
    * At run time, reparents the objects to the actual mechanism to be opertionsal.
    * 
    * 
    * Moves all the objects that were linked to this mechanism back to the mechanism.
    * It does this by going throught the list of the link objects.
    * 
    */
    public void MoveLinkedObjectsToLink()
    {
        movement = 0;

        Transform myMechParentTrans = myMechanism.transform.parent;

        if (myLinkedObjects.Count > 0)
        {
            foreach (OriginalPosition op in myLinkedObjects)
            {
                Transform objToLink = myMechParentTrans.FindChild(op.gameObject.name);
                if (objToLink != null)
                {
                    objToLink.parent = transform;
                }
            }
        }
        else if (myFollowers.Count > 0)
        {
            foreach (GameObject obj in myFollowers)
            {
                obj.transform.parent = transform;
            }
        }

        UnlinkObjects();

        myLinkedObjects.Clear();
        myFollowers.Clear();
    }

    /*!
    * \brief 
    * Removes the objects from this link and appends them to the mechanism
    * 
    * This function is used to remove objects that are attached to this link
    * and append them to the main mechanism
    * 
    * Go through the list of children and the objects that don't have a DHLink
    * are reparented to the mechanism's parent and added to the followers list.
    * 
    */
    public void RemoveLinkedObjects()
    {
        movement = 0;

        List<Transform> tmpList = new List<Transform>();

        foreach (Transform child in transform)
        {
            tmpList.Add(child);
        }
        foreach (Transform child in tmpList)
        {
            if (child.gameObject.GetComponent<DHLink_v2>() == null)
            {
                child.parent = myMechanism.transform.parent;

                AddToLinkedObjectList(child);
            }
        }
    }

    /*!
    * \brief
    * Adds itself to the mechanism that it has 
    * 
    * Its parent mechanism will be searched for in the Start function. This function then
    * registers itself with this mechanism. After the registration, the followers are
    * set up to follow this link
    * 
    */
    public void RegisterWithMechanism()
    {
        if (myMechanism == null)
        {
            Debug.Log("Problem! Could not find DH Mechanism");
        }
        else
        {
            myMechanism.RegisterLink(this);
        }

        movement = 0;


        foreach (GameObject obj in myFollowers)
        {
            KinematicChain_Follower kcf = obj.GetComponent<KinematicChain_Follower>();
            if (kcf == null)
            {
                kcf = obj.AddComponent<KinematicChain_Follower>();
            }
            kcf.myReference = transform;
            _myKCFollowers.Add(kcf);
        }
    }
    void UnlinkObjects()
    {
        foreach (GameObject obj in myFollowers)
        {
            KinematicChain_Follower kcf = obj.GetComponent<KinematicChain_Follower>();
            if (kcf != null)
            {
                DestroyImmediate(kcf);
            }
        }
    }
    void AddToLinkedObjectList(Transform obj)
    {
        KinematicChain_Follower kcf = obj.gameObject.GetComponent<KinematicChain_Follower>();
        if (kcf == null)
        {
            kcf = obj.gameObject.AddComponent<KinematicChain_Follower>();
        }

        kcf.myReference = transform;
        myFollowers.Add(obj.gameObject);
    }
    // Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.5f);
        isEditing = false;

        if (!mHasBeenSetup)
        {
            SetupLink();
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void SetupLink()
    {
        myMechanism = GetMechanism();
        if (myMechanism == null)
        {
            DHLink_v2 parent = transform.parent.GetComponent<DHLink_v2>();
            if (parent != null)
            {
                myMechanism = parent.myMechanism;
            }
        }
        RegisterWithMechanism();
        mHasBeenSetup = true;
    }

    /*!
    * \brief
    * Gets the mechanism that is attached ot this link
    * 
    * 
    * Work back in the hierarchy of the current DHLink to find a
    * DHMechanism to return to the calling function. If no mechanism is found,
    * then this function returns null
    * 
    * /return
    * DHMechanism, returns null of no DHMechanism is found other a DHMechanism is
    * returned.
    */
    DHMechanism_v2 GetMechanism()
    {
        Transform t = transform;
        Transform tParent = transform.parent;
        while (tParent != null)
        {
            DHMechanism_v2 dhm = tParent.GetComponent<DHMechanism_v2>();
            if (dhm != null)
            {
                return dhm;
            }
            t = tParent;
            tParent = t.parent;
        }
        Debug.LogError("No Mechanism Found");
        return null;
    }
}
