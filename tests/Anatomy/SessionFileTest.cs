// The tests that open a session file as a user does: the Player started (with the web-service stand-in) in editor mode,
// the file (content) in the user's documents, where the open window's file browser starts (Open).
public abstract class SessionFileTest : SessionScene
{
    /// <summary>A CyberScience-4 session naming only its collection: opened, it loads that collection whole.</summary>
    protected static string CS4Session(string collection)
    {
        return "<CSSession><dataFileName>" + collection + "</dataFileName></CSSession>";
    }
}
