/*
 * Makes this object follow a reference transform while keeping its own moves, working in the frame
 * of AnatomyRoot.use. Setting myReference records the reference's starting pose in that root
 * frame, the fixed offsets between the reference and this object, and the home pose from
 * PositionAndOrientation re-expressed against the reference. When this object is moved, the
 * PositionAndOrientation OnMove event leads to OnMyMove, which stores a "delegate root" pose with
 * the reference's drift since assignment taken out. When the reference moves, OnReferenceMove must
 * be called from outside; it reapplies the current drift to that stored pose, places this object
 * and rewrites its home pose. myReference must be set before either path runs, since both rely on
 * _root and the recorded offsets.
 */
using UnityEngine;
using ObvoRa;
using PelteTo;

public class KinematicChain_Follower : MonoBehaviour {
    private bool _hasBeenSetup = false;

    private Transform _myReference;

    // Root God Transform
    private Transform _root;

    //Delegate Objects for Physical Representation for Testing Purposes
    private Transform myDelegate;
    private Transform myDelegateRoot;

    //Using Delegate Transforms
    private Quaternion _rotationOffset_DelegateToMe;
    private Vector3 _positionOffset_DelegateToMe;

    //Using Transform Objects
    private Quaternion _rotationOffset_MeToDelegate;
    private Vector3 _positionOffset_MeToDelegate;

    //Me in Root Frame
    private Quaternion _myDelegateRootRotation_root;
    private Vector3 _myDelegateRootPosition_root;

    //My Reference in Root Frame
    private Quaternion _myRefInitialRotation_root;
    private Vector3 _myRefInitialPos_root;

    //Home Position
    private Quaternion homeRotationWRTRef = Quaternion.identity;
    private Vector3 homePositionWRTRef = Vector3.zero;

    //PositionAndOrientation
    PositionAndOrientation myPositionAndOrientation;

    #region Public Properties
    public Transform myReference {
        get {
            return _myReference;
        }
        set {
            //Assigning my reference causes HUGE updates. Worth it to make sure we don't run through this a bunch
            if (_myReference != value) {
                // The comparison is by reference, so assigning the same transform again does
                // nothing and keeps the recorded offsets.
                AssignReference(value);
            }
        }
    }

    #endregion

    #region Inspector Members
    //Make Delegate Objects
    public bool makeDelegatesObjects = true;
    #endregion

    /// <summary>
    /// Order matters: _root and the reference's initial root-frame pose are taken first, then the
    /// offsets between the reference and this object at their current poses, so whatever relation
    /// the two have now becomes the rest relation that OnReferenceMove restores.
    /// </summary>
    private void AssignReference(Transform reference){
        _myReference = reference;
        _root = AnatomyRoot.use.transform;
        _myRefInitialRotation_root = Utilities.GetRelativeRotation(_root, _myReference);
        _myRefInitialPos_root = Utilities.GetRelativePosition(_root, _myReference);

        //Make Delegates Objects
        if (makeDelegatesObjects) {
            //Make My Movement Delegate Object
            GameObject dObj = new GameObject(name + "_movementDelegate");
            // Each assignment with makeDelegatesObjects true creates two new scene objects, both
            // starting at the reference's pose and parented beside this object.
            myDelegate = dObj.transform;
            myDelegate.position = _myReference.position;
            myDelegate.rotation = _myReference.rotation;
            myDelegate.parent = transform.parent;

            //Make My Movement Delegate Root Object
            GameObject drObj = new GameObject(name + "_movementDelegateRoot");
            myDelegateRoot = drObj.transform;
            myDelegateRoot.position = _myReference.position;
            myDelegateRoot.rotation = _myReference.rotation;
            myDelegateRoot.parent = transform.parent;
        }

        // DelegateToMe is this object seen from the reference and is used by OnReferenceMove to
        // place this object; MeToDelegate is the reference seen from this object and is used by
        // OnMyMove to find where the delegate sits.
        _rotationOffset_DelegateToMe = Utilities.GetRelativeRotation(_myReference, this.transform);
        _positionOffset_DelegateToMe = Utilities.GetRelativePosition(_myReference, this.transform);
        _rotationOffset_MeToDelegate = Utilities.GetRelativeRotation(this.transform, _myReference);
        _positionOffset_MeToDelegate = Utilities.GetRelativePosition(this.transform, _myReference);

        //Set myTrackedDelegate values for RootFrame to their initial values
        _myDelegateRootRotation_root = _myRefInitialRotation_root;
        // Until OnMyMove runs, the delegate root equals the reference's starting pose, so an early
        // OnReferenceMove only carries the reference's drift.
        _myDelegateRootPosition_root = _myRefInitialPos_root;

        myPositionAndOrientation = GetComponent<PositionAndOrientation>();
        if(myPositionAndOrientation) {
            Vector3 homePos = myPositionAndOrientation.homePosition;
            Quaternion homeRot = myPositionAndOrientation.homeRotation;

            // homePosition and homeRotation are read as values local to the parent, lifted to
            // world space, then made local to the reference.
            Vector3 homePosGlob = Utilities.MakeVectorGlobal(homePos, transform.parent);
            Quaternion homeRotGlob = Utilities.MakeQuaternionGlobal(homeRot, transform.parent);

            homeRotationWRTRef = Utilities.MakeQuaternionLocal(homeRotGlob, _myReference);
            homePositionWRTRef = Utilities.MakeVectorLocal(homePosGlob, _myReference);
            // Moves reported by PositionAndOrientation reach OnMyMove through this subscription.
            myPositionAndOrientation.OnMove += HandleOnPosOriMove;
        } else {
            Debug.LogWarning("Object is missing PositionAndOrientation");
        }

        _hasBeenSetup = true;
    }

    public Vector3 GetCurrentHomePos() {
        // Takes the home pose stored against the reference through world space into the parent's
        // local frame, so the result tracks wherever the reference is now.
        Vector3 homePosGlob = Utilities.MakeVectorGlobal(homePositionWRTRef, _myReference);
        return Utilities.MakeVectorLocal(homePosGlob, transform.parent);
    }
    public Quaternion GetCurrentHomeRot() {
        Quaternion homeRotGlob = Utilities.MakeQuaternionGlobal(homeRotationWRTRef, _myReference);
        return Utilities.MakeQuaternionLocal(homeRotGlob, transform.parent);
    }

    public Transform GetReference() {
        return _myReference;
    }

    #region Private Methods

    /// <summary>
    /// The previous position and rotation passed by OnMove are not used; only the current transform
    /// matters.
    /// </summary>
    void HandleOnPosOriMove(Vector3 prevPos, Quaternion prevRot) {
        OnMyMove();
    }

    void OnMyMove() {
        //Calculate my Delegate
        Quaternion myDelRot = this.transform.rotation * _rotationOffset_MeToDelegate;
        Vector3 myDelPos = this.transform.TransformPoint(_positionOffset_MeToDelegate);

        //Translate my Delegates to Root Frame
        Quaternion myDelRot_root = Utilities.MakeQuaternionLocal(myDelRot, _root);
        Vector3 myDelPos_root = Utilities.MakeVectorLocal(myDelPos, _root);

        //Get Delta Rot of the WholeChain (MyReference in Root Frame)
        Quaternion instMyRefRot = Utilities.GetRelativeRotation(_root, _myReference);
        Vector3 instMyRefPos = Utilities.GetRelativePosition(_root, _myReference);

        //Calculte Delta Rot and Pos
        Quaternion myDelRotDelta_root = Quaternion.Inverse(instMyRefRot) * _myRefInitialRotation_root;
        Vector3 myDelPosDelta_root = Quaternion.Inverse(instMyRefRot) * (_myRefInitialPos_root - instMyRefPos);

        //Set the every Frame Delegate Root to the New Value
        _myDelegateRootRotation_root = myDelRot_root * myDelRotDelta_root;
        _myDelegateRootPosition_root = myDelPos_root + myDelRot_root * myDelPosDelta_root;

        // The delegate objects are moved only for display; the stored root-frame pose is what
        // OnReferenceMove reads.
        if (makeDelegatesObjects) {
            myDelegate.rotation = myDelRot;
            myDelegate.position = myDelPos;
            myDelegateRoot.rotation = Utilities.MakeQuaternionGlobal(_myDelegateRootRotation_root, _root);
            myDelegateRoot.position = Utilities.MakeVectorGlobal(_myDelegateRootPosition_root, _root);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Must be called after each reference move and only once myReference has been set; nothing
    /// here listens for movement by itself.
    /// </summary>
    public void OnReferenceMove() {
        //Get New MyReference in Root transform
        Quaternion newMyRefRot_root = Utilities.GetRelativeRotation(_root, _myReference);
        Vector3 newMyRefPos_root = Utilities.GetRelativePosition(_root, _myReference);

        //Calculte Delta Rot and Pos
        Quaternion myDelRotDelta_root = Quaternion.Inverse(_myRefInitialRotation_root) * newMyRefRot_root;
        Vector3 myDelPosDelta_root = Quaternion.Inverse(newMyRefRot_root) * (newMyRefPos_root - _myRefInitialPos_root);

        //Set the every Frame Delegate Root to the New Value
        Quaternion myDelRot_root = _myDelegateRootRotation_root * myDelRotDelta_root;
        Vector3 myDelPos_root = _myDelegateRootPosition_root + myDelRot_root * myDelPosDelta_root;

        //Translate Transforms from Root Frame
        Quaternion myDelRot = Utilities.MakeQuaternionGlobal(myDelRot_root, _root);
        Vector3 myDelPos = Utilities.MakeVectorGlobal(myDelPos_root, _root);

        // The DelegateToMe offsets recorded at assignment place this object relative to the new
        // delegate pose.
        this.transform.rotation = myDelRot * _rotationOffset_DelegateToMe;
        this.transform.position = myDelPos + myDelRot * _positionOffset_DelegateToMe;

        if (makeDelegatesObjects) {
            myDelegate.rotation = myDelRot;
            myDelegate.position = myDelPos;
        }

        // The home pose is re-expressed from the reference's current pose into the parent's frame
        // and written back, so the PositionAndOrientation home follows the reference.
        Vector3 homePosGlob = Utilities.MakeVectorGlobal(homePositionWRTRef, _myReference);
        Quaternion homeRotGlob = Utilities.MakeQuaternionGlobal(homeRotationWRTRef, _myReference);

        // PositionAndOrientation is fetched again in case it was absent at assignment; if it is
        // still missing only a warning is logged, and the transform has already been moved.
        if (!myPositionAndOrientation){
            myPositionAndOrientation = GetComponent<PositionAndOrientation>();
        }

        if(myPositionAndOrientation){
            myPositionAndOrientation.homeRotation = Utilities.MakeQuaternionLocal(homeRotGlob, transform.parent);
            myPositionAndOrientation.homePosition = Utilities.MakeVectorLocal(homePosGlob, transform.parent);
        } else {
            Debug.LogWarning("myPositionAndOrientation is still null");
        }
    }

    #endregion
}
