/*
 * Keeps one scene-wide registry of named tag groups. Each group is a TagData with a color and a
 * list of scene-object IDs, stored alongside the live Tags components whose myTags lists say which
 * names a GameObject carries. Many edits raise OnTagListChange so listeners can refresh. Delete,
 * clear, recolor and rename take a Tags_Undo snapshot of the whole list before changing it, and
 * most of them then register the snapshot with UndoManager. Undoing posts a notification that this
 * controller subscribes to in Start, which replaces the registry with the snapshot. The controller
 * is created on first access to Instance and persists across scene loads.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

using CielaSpike;
using PelteTo;

namespace PelteTo
{
public class TagsController : MonoBehaviour
{
    public event Action OnTagListChange;

    /// <summary>
    /// Set by the quit notification so that Instance no longer creates a controller while the
    /// application is shutting down.
    /// </summary>
    private static bool applicationShuttingDown = false;

    private static TagsController _instance = null;
    /// <summary>
    /// Creates the controller on first access. Once shutdown has begun, it returns whatever
    /// _instance holds, which may be null.
    /// </summary>
    public static TagsController Instance
    {
        get{
            if(_instance == null && !applicationShuttingDown)
            {
                Init();
            }
            return _instance;
        }
    }

	/// <summary>
	/// Does nothing if a controller already exists. DontDestroyOnLoad keeps the "_TagsController"
	/// object alive across scene loads.
	/// </summary>
	public static void Init()
	{
        if (_instance == null)
        {
            _instance = new GameObject("_TagsController").AddComponent<TagsController>();
            DontDestroyOnLoad(_instance.gameObject);
        }
	}

    /// <summary>
    /// The tags.
    /// </summary>
    private Dictionary<string, TagData> tagDataLookup = new Dictionary<string, TagData>();

    //the tags components we know about
    private List<Tags> activeTagComponents = new List<Tags>();

    //returns an independent list copy of the TagsController's Taglist
    public List<TagData> allTags
    {
        // A new list on every call, but it holds the same TagData objects as the dictionary, so
        // changing an item changes the stored tag.
        get {
            return new List<TagData>( tagDataLookup.Values );
        }
    }

    /// <summary>
    /// Scans every group and returns the names whose ID list contains id; an ID in no group gives
    /// an empty list.
    /// </summary>
    public List<string> GetTagsByID(string id)
    {
        List<string> tags = new List<string>();

        foreach( TagData tag in allTags )
        {
            if( tag.objectIDsWithThisTag.Contains( id ) )
            {
                tags.Add( tag.tagName );
            }
        }

        return tags;
    }

    public bool DoesTagExist( string tag )
    {
        return tagDataLookup.ContainsKey( tag );
    }

    /// <summary>
    /// Returns a copy, or null for an unknown name; callers that edit the copy must write it back,
    /// as ClearGroup and SetGroupColor do.
    /// </summary>
    public TagData GetTagData( string tag )
    {
        TagData t = null;
        tagDataLookup.TryGetValue( tag, out t );
        if(t == null ) return null;
        return t.Copy();
    }

    /// <summary>
    /// When a name appears more than once, the first entry wins, and tags already present are kept
    /// unless clearCurrentList is true. The list's TagData objects are stored as they are, not
    /// copied. The event fires even when nothing was added.
    /// </summary>
    public void SetTagsFromList(List<TagData> list, bool clearCurrentList)
    {
        if(clearCurrentList)
        {
            tagDataLookup.Clear();
        }

        foreach(TagData t in list)
        {
            if( !tagDataLookup.ContainsKey( t.tagName ) )
            {
                tagDataLookup.Add( t.tagName, t );
            }
        }

        if(OnTagListChange != null) OnTagListChange();
    }

    public void ClearAllTags()
    {
        tagDataLookup.Clear();

        if(OnTagListChange != null) OnTagListChange();
    }

    /// <summary>
    /// The payload must be a List&lt;TagData&gt;, or the cast throws; it replaces the whole
    /// registry, which is how an undo snapshot is restored.
    /// </summary>
    public void SetTagsFromListNotification( Notification n )
    {
        List<TagData> tagsData = (List<TagData>)n.data;
        SetTagsFromList(tagsData, true);
    }

    //creates a new group and returns the name of the new group
    public string MakeNewGroup()
    {
        // Tries the localized "New Group", then numbered variants with 1, 2 and so on, and uses
        // the first free name. The new group gets a random hue with fixed saturation and
        // brightness. No event is raised and no undo is recorded.
        string groupName = I2.Loc.ScriptLocalization_CS.Get("New Group");
        int i = 0;
        while( DoesTagExist( groupName ) )
        {
            i++;
            groupName = I2.Loc.ScriptLocalization_CS.Get("New Group ") + i.ToString();
        }

        TagData tagData = new TagData();
        tagData.tagName = groupName;
        HSBColor newHsbColor = new HSBColor(UnityEngine.Random.Range(0f, 1f), 0.337f, 0.855f);
        tagData.color = newHsbColor.ToColor();
        tagDataLookup.Add(groupName, tagData);

        return groupName;
    }

    public void DeleteTag(string groupName)
    {
        TagData data = GetTagData(groupName);

        if(data == null) return;

        // The snapshot must be taken before Remove so that undo brings the deleted group back.
        Tags_Undo undo = new Tags_Undo();

        tagDataLookup.Remove(groupName);

        if(OnTagListChange != null) OnTagListChange();

        undo.RegisterUndo();
    }

    public void ClearGroup(string groupName)
    {
        TagData data = GetTagData(groupName);

        if(data == null) return;

        Tags_Undo undo = new Tags_Undo();

        // The IDs are cleared on the copy from GetTagData, which then replaces the stored entry.
        data.objectIDsWithThisTag.Clear();
        tagDataLookup[ groupName ] = data;

        if(OnTagListChange != null) OnTagListChange();

        undo.RegisterUndo();
    }

    public void SetGroupColor(string groupName, Color groupColor)
    {
        TagData data = GetTagData(groupName);

        if(data == null) return;

        Tags_Undo undo = new Tags_Undo();

        data.color = groupColor;
        tagDataLookup[ groupName ] = data;

        if(OnTagListChange != null) OnTagListChange();

        undo.RegisterUndo();
    }

    /// <summary>
    /// Lets a run of ChangeGroupName calls share one undo step, recorded before the first rename,
    /// until ResetUndoCheck clears the flag.
    /// </summary>
    private bool UndoHasBeenSetForCurrentLabel = false;
    public void ChangeGroupName(string oldName, string newName)
    {
        TagData data = GetTagData(oldName);

        if(data == null) return;

        // Renaming onto another existing group is ignored. Renaming to the same name passes and
        // simply re-adds the entry under its own key.
        if( newName != oldName && tagDataLookup.ContainsKey( newName ) ) return;

        if( !UndoHasBeenSetForCurrentLabel )
        {
            Tags_Undo undo = new Tags_Undo();

            undo.RegisterUndo();

            UndoHasBeenSetForCurrentLabel = true;
        }

        data.tagName = newName;
        tagDataLookup.Remove( oldName );
        tagDataLookup.Add( newName, data );

        if(OnTagListChange != null) OnTagListChange();
    }

    public void ResetUndoCheck()
    {
        if(UndoHasBeenSetForCurrentLabel)
        {
            Debug.Log( "Undo Check Reset for TagsController" );
            UndoHasBeenSetForCurrentLabel = false;
        }
    }

    //returns the intersection of all the tags from the given gos
    public List<TagData> GetTagsFor(List<GameObject> gos)
    {
        List<string> tagNames = new List<string>();

        foreach(string s in tagDataLookup.Keys)
        {
            tagNames.Add(s);
        }

        //for all components that are on the gameobjects, intersect
        foreach(Tags t in activeTagComponents)
        {
            if( !gos.Contains( t.gameObject ) )
            {
                continue;
            }

            List<string> thisGameObjectTagNames = t.myTags;

            //if there are no tags, we are done, we found one that have no tags at all
            if(thisGameObjectTagNames.Count == 0)
            {
                tagNames.Clear();
                break;
            }

            //intersection algorithm
            List<string> tagsToRemove = new List<string>();

            foreach(string testTagName in tagNames)
            {
                if( !thisGameObjectTagNames.Contains(testTagName) )
                {
                    tagsToRemove.Add( testTagName );
                }
            }

            foreach(string s in tagsToRemove)
            {
                tagNames.Remove( s );
            }

            if(tagNames.Count == 0)
            {
                break;
            }
        }

        List<TagData> allTagsDatas = new List<TagData>();

        foreach(string s in tagNames)
        {
            allTagsDatas.Add( Instance.GetTagData( s ) );
        }

        return allTagsDatas;
    }

    /// <summary>
    /// Creates the group with GetColor's color if it is missing and adds the ID once. No event is
    /// raised here; BroadcastChange raises it after a batch of calls.
    /// </summary>
    public void AddTagToSceneObjectID(string groupName, string sceneObjectID)
    {
        TagData data;
        if(!tagDataLookup.TryGetValue(groupName, out data))
        {
            data = new TagData();
            data.tagName = groupName;
            data.color = GetColor( groupName );

            tagDataLookup.Add(groupName, data);
        }

        if( !data.objectIDsWithThisTag.Contains( sceneObjectID ) )
        {
            data.objectIDsWithThisTag.Add( sceneObjectID );
        }
    }

    public void BroadcastChange()
    {
        if( OnTagListChange != null ) OnTagListChange();
    }

    /// <summary>
    /// Adds the IDs straight into the stored TagData, skipping ones already present; no undo is
    /// recorded.
    /// </summary>
    public void AddTagToGOs(string groupName, List<GameObject> gos)
    {
        TagData data;
        if(!tagDataLookup.TryGetValue(groupName, out data))
        {
            data = new TagData();
            data.tagName = groupName;
            data.color = GetColor( groupName );

            tagDataLookup.Add(groupName, data);
        }

        List<string> ids = SceneObjectController.use.GetIDsForGOs( gos );

        foreach(string s in ids)
        {
            if( !data.objectIDsWithThisTag.Contains( s ) )
            {
                data.objectIDsWithThisTag.Add( s );
            }
        }

        if(OnTagListChange != null) OnTagListChange();
    }

    /// <summary>
    /// An unknown group returns early without raising the event.
    /// </summary>
    public void RemoveTagsFromGOs(string groupName, List<GameObject> gos)
    {
        TagData data;
        if( !tagDataLookup.TryGetValue( groupName, out data ) )
        {
            return;
        }

        List<string> ids = SceneObjectController.use.GetIDsForGOs( gos );

        foreach(string s in ids)
        {
            data.objectIDsWithThisTag.Remove( s ); //remove doesn't throw exceptions if string isn't found
        }

        if(OnTagListChange != null) OnTagListChange();
    }

    /// <summary>
    /// GetTagsFor reads only this list; registering the same component twice has no effect.
    /// </summary>
    public void RegisterTag(Tags tag)
    {
        if( !activeTagComponents.Contains( tag ) )
        {
            activeTagComponents.Add( tag );
        }
    }

    public void UnregisterTags(Tags tag)
    {
        activeTagComponents.Remove( tag );
    }

    /// <summary>
    /// Returns an independent copy, and an empty list rather than null for an unknown tag.
    /// </summary>
    public List<string> GetTaggedObjectsIDs(string tag)
    {
        TagData data;
        if( tagDataLookup.TryGetValue( tag, out data ) )
        {
            return new List<string>( data.objectIDsWithThisTag );
        }
        else
        {
            return new List<string>();
        }
    }

    private void OnApplicationQuitNotification()
    {
        TagsController.applicationShuttingDown = true;
    }

    /// <summary>
    /// The notification names match the two handler methods on this class.
    /// </summary>
    private void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver( this, "SetTagsFromListNotification" );
        NotificationCenter.DefaultCenter().AddObserver( this, "OnApplicationQuitNotification" );
    }

    /// <summary>
    /// Groups created by AddTagToSceneObjectID and AddTagToGOs get white whatever their name.
    /// </summary>
    private Color GetColor( string groupName )
    {
        return Color.white;
    }
}

/// <summary>
/// Holds a snapshot of the controller's group list for undo. The list is new, but its TagData
/// objects are the ones stored at construction. The controller's edits replace entries with copies
/// rather than changing these objects, so the snapshot keeps the earlier state. Constructing one
/// also posts "NewUndoAdded_Tags_Undo" and may create the controller through Instance.
/// </summary>
public class Tags_Undo
{
    public List<TagData> startTagState;

    public Tags_Undo()
    {
        startTagState = new List<TagData>();

        foreach(TagData data in TagsController.Instance.allTags)
        {
            startTagState.Add(data);
        }

        NotificationCenter.DefaultCenter().PostNotification(TagsController.Instance, "NewUndoAdded_Tags_Undo" );
    }

    /// <summary>
    /// Called after the edit, so that undo returns to the state captured when this object was
    /// constructed.
    /// </summary>
    public void RegisterUndo()
    {
        UndoManager.UndoActionDelegate action = new UndoManager.UndoActionDelegate( this.UndoAction );
        UndoManager.use.AddUndoAction( action );
    }

    /// <summary>
    /// Restores through the notification rather than a direct call; the controller's observer then
    /// replaces all tags with the snapshot.
    /// </summary>
    public void UndoAction()
    {
        NotificationCenter.DefaultCenter().PostNotification( TagsController.Instance, "SetTagsFromListNotification", startTagState );
    }
}

} //end namespace
