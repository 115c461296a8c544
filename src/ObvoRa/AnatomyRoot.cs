/*
 * Keeps the anatomy's root transform in one place and moves it by notifications, either instantly
 * or tweened. AnatomyRootData carries that transform's position, rotation and scale through XML
 * and comparisons. AnatomyRoot listens for "SetRootPosition", "SetRootRotation", "SetRootScale",
 * "SetRootData" and "DoStateTransition". Its tween also writes back through the first three, so
 * any other observer of them sees each step. FollowTransform_AnatomyRoot records the root's offset
 * from a followed transform once, then posts the same notifications to carry the root along with
 * it. ConvertToFocusCameraData turns a root pose into a matching camera pose.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using PelteTo;

public class FollowTransform_AnatomyRoot : FollowTransform
{
    Vector3    positionOffset = Vector3.zero;
    Quaternion rotationOffset = Quaternion.identity;
    
    /// <summary>
    /// Records where the root sits relative to this transform when it is initialized, in this
    /// transform's local space, so that the relative pose can be kept as this transform moves.
    /// </summary>
    public override void InitializeAt( Vector3 position, Quaternion rotation )
    {
        base.InitializeAt(position, rotation);
        positionOffset = this.transform.InverseTransformPoint(ObvoRa.AnatomyRoot.use.transform.position);
        rotationOffset = Quaternion.Inverse(this.transform.rotation) * ObvoRa.AnatomyRoot.use.transform.rotation;
    }
    public override void PostNotification( )
    {
        // Re-applying the stored local offsets to the current transform gives the root pose that
        // keeps the recorded offset; rotation is posted before position.
        Quaternion root_adjusted_for_offset_rot = this.transform.rotation * rotationOffset;
        Vector3    root_adjusted_for_offset_pos = this.transform.TransformPoint(positionOffset);
        NotificationCenter.DefaultCenter().PostNotification( this, "SetRootRotation", root_adjusted_for_offset_rot );
        NotificationCenter.DefaultCenter().PostNotification( this, "SetRootPosition", root_adjusted_for_offset_pos );
    }
}

/// <summary>
/// The Vector3 and Quaternion fields are excluded from XML. The three string properties below take
/// their place, so XmlSerializer writes and reads them as text elements through the VectorToString,
/// QuatToString, StringToVector and StringToQuat helpers.
/// </summary>
[System.Serializable]
public class AnatomyRootData
{
    [XmlIgnoreAttribute] public Vector3    rootPosition = new Vector3(0.0f, 0.0f, 0.0f);
    [XmlIgnoreAttribute] public Quaternion rootRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
    [XmlIgnoreAttribute] public Vector3    rootScale    = new Vector3(1.0f, 1.0f, 1.0f);

    public AnatomyRootData( )
    {
    }

    /// <summary>
    /// Takes world position and rotation but local scale.
    /// </summary>
    public AnatomyRootData(Transform t)
    {
        rootPosition = t.position;
        rootRotation = t.rotation;
        rootScale    = t.localScale;
    }

    public AnatomyRootData(Vector3 iPos, Quaternion iRot, Vector3 iSca)
    {
        rootPosition = iPos;
        rootRotation = iRot;
        rootScale = iSca;
    }

    [XmlElement("rootPosition")]
    public string positionXml {
        get{ return rootPosition.VectorToString(); }
        set{ rootPosition = value.StringToVector(); }
    }

    [XmlElement("rootRotation")]
    public string rotationXml {
        get{ return rootRotation.QuatToString(); }
        set{ rootRotation = value.StringToQuat(); }
    }

    [XmlElement("rootScale") ]
    public string scaleXml {
        get{ return rootScale.VectorToString(); }
        set{ rootScale = value.StringToVector(); }
    }

    public AnatomyRootData Copy()
    {
        return new AnatomyRootData(rootPosition, rootRotation, rootScale);
    }

    /// <summary>
    /// Uses Unity's == operators for Vector3 and Quaternion, which compare within a small tolerance
    /// rather than exactly. A null argument throws.
    /// </summary>
    public bool Compare(AnatomyRootData compareTo)
    {
        if (compareTo.rootPosition != rootPosition) { return false; }
        if (compareTo.rootRotation != rootRotation) { return false; }
        if (compareTo.rootScale != rootScale) { return false; }

        return true;
    }

    public void Set(AnatomyRootData data)
    {
        this.rootPosition = data.rootPosition;
        this.rootRotation = data.rootRotation;
        this.rootScale = data.rootScale;
    }

    /// <summary>
    /// Builds a camera pose that mirrors the root pose: the position is negated and the angles are
    /// remapped. Yaw y becomes 360 - y + 180 when above 180 and 180 - y otherwise, so y = 0 gives
    /// 180, y = 90 gives 90 and y = 270 gives 270. Pitch is first brought into -180..180 and then
    /// negated, so x = 350 becomes -10 and then 10. Roll is dropped.
    /// </summary>
    public FocusCameraData ConvertToFocusCameraData()
    {
        FocusCameraData fcd = new FocusCameraData();   

        float yRot = rootRotation.eulerAngles.y;
        float outYRot = (yRot > 180.0f) ? 360.0f - yRot : -yRot;
        outYRot = 180.0f + outYRot;

        float xRot = rootRotation.eulerAngles.x;
        if (xRot > 180.0f)
        {
            xRot = xRot - 360.0f;
        }
        float outXRot = -1.0f * xRot;

        Vector3 outPos = -1.0f * this.rootPosition;

        fcd.focusPos = outPos;
        fcd.focusRot = Quaternion.Euler(new Vector3(outXRot, outYRot, 0.0f) );
        fcd.version = 1;

        return fcd;
    }
}

namespace ObvoRa
{
    public class AnatomyRoot : MonoBehaviour
    {
        /// <summary>
        /// Backing field for use; read it through the property, which creates the component on
        /// first access.
        /// </summary>
        static AnatomyRoot _use = null;
        public static AnatomyRoot use
        { 
            get {
                if(_use == null)
                {
                    Init();
                }
                return _use; } 
        }

        /// <summary>
        /// Looks for an object named "AnatomyRoot", then for one tagged "AnatomyRoot", and creates
        /// a new tagged object only if neither exists. A new AnatomyRoot component is added either
        /// way, and its Awake also assigns _use.
        /// </summary>
        public static void Init() {
            if(_use == null)
            {
                GameObject root = GameObject.Find("AnatomyRoot");
                if(root == null)
                {
                    root = GameObject.FindGameObjectWithTag("AnatomyRoot");
                }
                if(root == null)
                {
                    root = new GameObject("AnatomyRoot");
                    root.tag = "AnatomyRoot";
                }

                _use = root.AddComponent<AnatomyRoot>();
            }
        }

        public AnatomyRootData GetAnatomyRootState()
        {
            return new AnatomyRootData(this.transform);
        }

        public void ResetAnatomyRoot()
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.Euler(Vector3.zero);
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// startState and finishState are the ends that TweeenUpdate interpolates between; both
        /// must be set before a tween starts.
        /// </summary>
        AnatomyRootData startState;
        AnatomyRootData finishState;
        /// <summary>
        /// Frame number of the last handled transition; -1 means none has been handled yet.
        /// </summary>
        int _lastStateTransition = -1;
        iTween.EaseType easeType = iTween.EaseType.easeInOutQuad;

        /// <summary>
        /// Tweens over one second from the current pose to a default AnatomyRootData, which is the
        /// origin, no rotation and unit scale.
        /// </summary>
        public void ResetAnatomyRoot_Smooth()
        {
            startState = use.GetAnatomyRootState();
            finishState = new AnatomyRootData();
            // iTween calls the method named by "onupdate" through that string, so the string must
            // match TweeenUpdate exactly.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 1.0f, "easetype", easeType, "onupdate", "TweeenUpdate") );
        }

        void Awake()
        {
            _use = this;
            NotificationCenter.DefaultCenter().AddObserver(this, "SetRootPosition");
            NotificationCenter.DefaultCenter().AddObserver(this, "SetRootRotation");
            NotificationCenter.DefaultCenter().AddObserver(this, "SetRootScale");
            NotificationCenter.DefaultCenter().AddObserver(this, "SetRootData");
            NotificationCenter.DefaultCenter().AddObserver(this, "DoStateTransition");
        }

        void SetRootData(Notification n)
        {
            // The cast throws if the notification carries anything other than AnatomyRootData; the
            // other handlers behave the same with their own types.
            AnatomyRootData data = (AnatomyRootData)n.data;
            this.SetRootData(data);
        }

        void SetRootData(AnatomyRootData data)
        {
            this.transform.position   = data.rootPosition;
            this.transform.rotation   = data.rootRotation;
            this.transform.localScale = data.rootScale;
        }

        void SetRootPosition(Notification n)
        {
            Vector3 pos = (Vector3)n.data;
            this.transform.position = pos;
        }

        void SetRootRotation(Notification n)
        {
            Quaternion rot = (Quaternion)n.data;
            this.transform.rotation = rot;
        }

        void SetRootScale(Notification n)
        {
            Vector3 sca = (Vector3)n.data;
            this.transform.localScale = sca;
        }
  
        void DoStateTransition(Notification n)
        {
            // Only the first DoStateTransition in a frame is handled; any later ones in the same
            // frame are ignored.
            if(Time.frameCount == _lastStateTransition) { return; }
            _lastStateTransition = Time.frameCount;
            TransitionAnatomyState data = (TransitionAnatomyState)n.data;

            AnatomyRootData current_state = GetAnatomyRootState();

            // A final pose of position (0, 0, 1.1), rotation (0, 1, 0, 0) and unit scale is
            // rewritten to the origin with no rotation before comparing. This edits the posted
            // TransitionAnatomyState's data in place.
            if(data.finalState.anatomyRootData.rootPosition == new Vector3(0.0f, 0.0f, 1.1f)
            && data.finalState.anatomyRootData.rootRotation == new Quaternion(0.0f, 1.0f, 0.0f, 0.0f)
            && data.finalState.anatomyRootData.rootScale == Vector3.one)
            {
                data.finalState.anatomyRootData.rootPosition = Vector3.zero;
                data.finalState.anatomyRootData.rootRotation = Quaternion.Euler(Vector3.zero);
                data.finalState.anatomyRootData.rootScale = Vector3.one;
            }

            // Nothing happens when the target already matches the current pose within tolerance.
            if(!current_state.Compare(data.finalState.anatomyRootData))
            {
                if(data.doImmediate)
                {
                    // The instant path sets the transform directly and then also posts the three
                    // notifications so other observers get the new pose. This component receives
                    // them too and sets the same values again.
                    SetRootData(data.finalState.anatomyRootData);
                    NotificationCenter.DefaultCenter().PostNotification( this, "SetRootRotation", data.finalState.anatomyRootData.rootRotation );
                    NotificationCenter.DefaultCenter().PostNotification( this, "SetRootPosition", data.finalState.anatomyRootData.rootPosition );
                    NotificationCenter.DefaultCenter().PostNotification( this, "SetRootScale", data.finalState.anatomyRootData.rootScale );

                }
                else
                {
                    startState = current_state;
                    // A copy is stored so that later changes to the notification's data cannot
                    // move the tween's end point.
                    finishState = data.finalState.anatomyRootData.Copy();

                    iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", data.transitionDuration, "easetype", easeType, "onupdate", "TweeenUpdate") );
                }
            }
        }

        /// <summary>
        /// iTween calls this with the eased fraction from 0 to 1; at 0.5, position and scale are
        /// halfway and rotation is the spherical midpoint. The transform changes only because this
        /// component observes the notifications it posts.
        /// </summary>
        void TweeenUpdate( float percent )
        {
            Vector3 root_position_lerp = Vector3.Lerp(startState.rootPosition, finishState.rootPosition, percent);
            Quaternion root_rotation_lerp = Quaternion.Slerp(startState.rootRotation, finishState.rootRotation, percent);
            Vector3 root_scale_lerp    = Vector3.Lerp(startState.rootScale, finishState.rootScale, percent);

            NotificationCenter.DefaultCenter().PostNotification( this, "SetRootRotation", root_rotation_lerp );
            NotificationCenter.DefaultCenter().PostNotification( this, "SetRootPosition", root_position_lerp );
            NotificationCenter.DefaultCenter().PostNotification( this, "SetRootScale", root_scale_lerp );
        }
    }
}
