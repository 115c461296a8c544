using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the default sessions bundled with the app: the Resources list folder + "/sessionList" (read as SessionListFromXML
/// reads it) whose sessions the default tab of the open-session window offers.
/// </summary>
public class DefaultSessionController : SpawnedSingleton
{
    private static DefaultSessionController _use;
    public static DefaultSessionController use
    {
        get
        {
            if (!_use)
            {
                if (rootGO == null)
                    return null;
                _use = rootGO.AddComponent<DefaultSessionController>();
            }
            return _use;
        }
    }

    public string folder = "DefaultSessions";

    private List<SessionListItem> defaultSessions;

    public bool hasDefaultSessions
    {
        get
        {
            if (defaultSessions == null)
            {
                LoadDefaultSessions();
            }
            return defaultSessions.Count > 0;
        }
    }

    //=================

    private void LoadDefaultSessions()
    {
        defaultSessions = null;
        TextAsset t = (TextAsset)Resources.Load(folder + "/sessionList");
        if (t != null)
        {
            defaultSessions = PelteTo.Utilities.Deserialize<List<SessionListItem>>(t.text);
        }
        if (defaultSessions == null)
        {
            defaultSessions = new List<SessionListItem>();
        }
        Debug.Log("DefaultSessionController: " + defaultSessions.Count + " default sessions in " + folder);
    }
}
