// Stand-in for Starscene's UniFileBrowser: no window; OpenFileWindow answers at once with the path the host typed for "Open file".
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public class UniFileBrowser : MonoBehaviour
{
    public static UniFileBrowser use;

    public bool filterFiles;
    public string[] filterFileExtensions = new string[0];

    string path;
    Action windowClosed;

    void Awake() { use = this; }

    public void SetPath(string newPath) { path = newPath; }

    public void SendWindowCloseMessage(Action closedFunction) { windowClosed = closedFunction; }

    // A relative name is taken in the current folder; a file the extension filter hides cannot be chosen.
    public void OpenFileWindow(Action<string> fileSelected)
    {
        string typed, chosen = null;
        if (GUI.TakeEntry("Open file", out typed) && !string.IsNullOrEmpty(typed))
        {
            chosen = Path.IsPathRooted(typed) ? typed : Path.Combine(path ?? Application.dataPath, typed);
            string extension = Path.GetExtension(chosen).TrimStart('.');
            if (filterFiles && !filterFileExtensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
            {
                Debug.LogWarning("UniFileBrowser: " + chosen + " is not a ." + string.Join("/.", filterFileExtensions) + " file");
                chosen = null;
            }
        }
        if (chosen != null) path = Path.GetDirectoryName(chosen);
        if (windowClosed != null) windowClosed();
        if (chosen != null) fileSelected(chosen);
    }
}
