// The tests that open a session file as a user does: the Player started (with the web-service stand-in) in editor mode,
// the file (content) in the user's documents, where the open window's file browser starts (Open).
public abstract class SessionFileTest : SessionScene
{
    /// <summary>A CyberScience-4 session naming only its collection: opened, it loads that collection whole.</summary>
    protected static string CS4Session(string collection)
    {
        return "<CSSession><dataFileName>" + collection + "</dataFileName></CSSession>";
    }

    /// <summary>A manifest of one collection with the given LOD entries (and of another, with one LOD of its name).</summary>
    protected void Manifest(string name, string lods, string other = null)
    {
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta>" + Meta(name, lods)
            + (other == null ? "" : Meta(other, Lod(0, other))) + "</ArrayOfCollectionMeta>");
    }

    static string Meta(string name, string lods)
    {
        return "<CollectionMeta><collectionName>" + name + "</collectionName><dataFileName>" + name + ".1.csData</dataFileName>"
            + "<modelVersion>1</modelVersion><focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles>" + lods + "</lodAssetBundles></CollectionMeta>";
    }

    protected static string Lod(int level, string root)
    {
        return "<CollectionLODAsset><lodLevel>" + level + "</lodLevel><rootObjectName>" + root + "</rootObjectName></CollectionLODAsset>";
    }

    /// <summary>The Player started; the collections' data files on the media host.</summary>
    protected void StartWith(params string[] names)
    {
        foreach (string name in names)
            WebFile("media.example/data/" + name + ".1.csData", "<CollectionDataFile><objectData>"
                + "<CAData><defaultLabel>Heart</defaultLabel><goName>heart</goName></CAData></objectData></CollectionDataFile>");
        Scene();
    }
}
