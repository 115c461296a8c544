/*
 * Holds a mechanism's set of DH links and gives access to their joint values by link name. It
 * creates top-level link objects from a deserialized record, either handed in or read from an XML
 * file, and leaves configuring the deeper levels to each link's Start. SetQ and MoveQ are ignored
 * between the OnPeelStart and OnPeelEnd notifications, and every name-based call falls back to
 * logging and a default when no registered link matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using PelteTo;

[ExecuteInEditMode]
public class DHMechanism : MonoBehaviour
{
    /// <summary>
    /// Root pose strings are parsed by Utilities; links holds only the top-level links, with deeper
    /// ones nested in their subLinks.
    /// </summary>
    [System.Serializable]
    public class DHMechanismData
    {
        public string mechanismName = "DHMechanism";
        public string rootPosition;
        public string rootOrientation;
        public List<DHLink.DHLinkData> links = new List<DHLink.DHLinkData>();
    }

    /// <summary>
    /// Filled by DHLink.Start through RegisterLink and emptied by TriggerRefreshMechanism.
    /// </summary>
    public List<DHLink> myLinks = new List<DHLink>();
    private bool _pauseMovement = false;
    public bool objectsAreOnLink { get; set; }

    public float GetQ(string linkName)
    {
        DHLink link;
        if (!GetLinkByName(linkName, out link))
        {
            Debug.Log("Could not find link by name: " + linkName);
            // An unknown name returns 0, which can't be told apart from a link at zero
            // displacement.
            return 0;
        }
        return link.movement;
    }

    public void SetQ(string linkName, float qVal)
    {
        if (_pauseMovement)
        {
            return;
        }
        DHLink link;
        if (!GetLinkByName(linkName, out link))
        {
            Debug.Log("Could not find link by name: " + linkName);
            return;
        }
        if (qVal != link.movement)
        {
            // Assigning movement wraps rotation values into 0 to 360 and moves the joint.
            link.movement = qVal;
        }
    }

    public void MoveQ(string linkName, float val)
    {
        if (_pauseMovement)
        {
            return;
        }
        DHLink link;
        if (!GetLinkByName(linkName, out link))
        {
            Debug.Log("Could not find link by name: " + linkName);
            return;
        }
        // Relative move: a rotation link at 350 moved by 20 lands on 10 after wrapping.
        float newVal = link.movement + val;
        if (newVal != link.movement)
        {
            link.movement = newVal;
        }
    }

    /// <summary>
    /// Packs the parameters as x = a, y = alpha, z = d, w = theta; note d comes before theta. An
    /// unknown name yields the zero vector.
    /// </summary>
    public Vector4 GetDHParameters(string linkName)
    {
        Vector4 returnVal = Vector4.zero;
        DHLink link;
        if (!GetLinkByName(linkName, out link))
        {
            Debug.Log("Could not find link by name: " + linkName);
            return returnVal;
        }
        returnVal.x = link.a;
        returnVal.y = link.alpha;
        returnVal.z = link.d;
        returnVal.w = link.theta;
        return returnVal;
    }

    public void RegisterLink(DHLink link)
    {
        myLinks.Add(link);
    }

    public void RemoveLink(DHLink link)
    {
        // Removing a link that isn't registered does nothing.
        if (myLinks.Contains(link))
        {
            myLinks.Remove(link);
        }
    }

    public void ZeroAllMovement()
    {
        foreach (DHLink link in myLinks)
        {
            // Zeroing each link's displacement moves every joint whose movement was non-zero.
            link.movement = 0;
        }
    }

    void Awake()
    {
        objectsAreOnLink = false;
    }

    // Use this for initialization
    void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelEnd");
        NotificationCenter.DefaultCenter().AddObserver(this, "OnPeelStart");
        // Runs once at startup, emptying myLinks before any link's Start has registered.
        TriggerRefreshMechanism();
    }

    void OnPeelEnd()
    {
        _pauseMovement = false;
    }

    void OnPeelStart()
    {
        _pauseMovement = true;
    }

    public void TriggerRefreshMechanism()
    {
        myLinks.Clear();
        // Sends RefreshMechanism to this object and every descendant; DontRequireReceiver avoids
        // errors where no component handles it.
        BroadcastMessage("RefreshMechanism", SendMessageOptions.DontRequireReceiver);
    }

    void ClearMechanism()
    {
        // Children are collected first and destroyed afterwards, so the transform's child list
        // isn't changed while it is being enumerated.
        List<GameObject> toDestroy = new List<GameObject>();
        foreach (Transform child in transform)
        {
            toDestroy.Add(child.gameObject);
        }

        toDestroy.ForEach(child => DestroyImmediate(child));
    }

    /// <summary>
    /// Linear search on GameObject names; with duplicate names the first registered link wins.
    /// </summary>
    bool GetLinkByName(string name, out DHLink link)
    {
        foreach (DHLink myLink in myLinks)
        {
            if (myLink.name == name)
            {
                link = myLink;
                return true;
            }
        }
        link = null;
        return false;
    }

    public void SetupFromData(DHMechanismData myData)
    {
        transform.localRotation = Utilities.StringToQuat(myData.rootOrientation);
        transform.localPosition = Utilities.StringToVector(myData.rootPosition);
        gameObject.name = myData.mechanismName;
        foreach (DHLink.DHLinkData linkData in myData.links)
        {
            // Only top-level links are created here; myData and myMechanism are assigned straight
            // after AddComponent, before the link's Start runs and reads them.
            GameObject newLinkObject = new GameObject(linkData.myName);
            newLinkObject.transform.parent = this.transform;
            DHLink link = newLinkObject.AddComponent<DHLink>();
            link.myData = linkData;
            link.myMechanism = this;
        }
    }

    public void ReadMechDataFromXML(string pathToFile)
    {
        // Existing children are destroyed before the file is read, so a file with an empty list
        // leaves the mechanism with no links.
        ClearMechanism();
        List<DHMechanismData> mechData = new List<DHMechanismData>();
        using (TextReader reader = new StreamReader(pathToFile))
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(List<DHMechanismData>));
            mechData = (List<DHMechanismData>)deserializer.Deserialize(reader);
        }
        if (mechData.Count == 0)
        {
            Debug.Log("Failed to load mechanism");
            return;
        }
        // Only the first mechanism in the file is used.
        SetupFromData(mechData[0]);
    }

}
