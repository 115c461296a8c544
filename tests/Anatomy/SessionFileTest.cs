// The tests that open a session file as a user does: the Player started (with the web-service stand-in) in editor mode,
// the file (content) in the user's documents, where the open window's file browser starts.
using System.IO;

public abstract class SessionFileTest : SessionScene
{
    /// <summary>Writes the file, then the tool bar's Open and a click on the file's row.</summary>
    protected void Open(string file, string text)
    {
        File.WriteAllText(Path.Combine(Documents, file), text);
        Run("send \"UI Root/Toolbar/Open\" OnClick", "wait 1");
        ClickUI(FileRows()[file]);
    }

    /// <summary>A CyberScience-4 session naming only its collection: opened, it loads that collection whole.</summary>
    protected static string CS4Session(string collection)
    {
        return "<CSSession><dataFileName>" + collection + "</dataFileName></CSSession>";
    }
}
