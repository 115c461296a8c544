/*
 * Covers the lookup from frame numbers to object IDs and to per-frame CA data, both read from XML
 * resources written before the scene starts. The first test opens an old session that lists frames
 * 1, 2 and 99, and expects only the mapped heart and lung to be shown. The second builds a bare
 * object holding CADataManager and queries it frame by frame.
 */
using ObvoRa;
using PelteTo;
using Xunit;

// J217 CA data and frame lookup: an old session opened from the open window; the CA data by frame (CADataManager,
// which no code of the program asks and no scene holds).
public class CADataTests : SessionFileTest
{
    [Fact]
    public void AnOldSessionNamingFramesOpensWithTheMappedObjectsOnly()
    {
        if (Isolated()) return;
        WriteResource("frameObjectIDLookup.xml", "<ArrayOfFrameNumberLookup>"
            + "<FrameNumberLookup><frameNumber>1</frameNumber><objectID>Body\theart</objectID></FrameNumberLookup>"
            + "<FrameNumberLookup><frameNumber>2</frameNumber><objectID>Body\tlung</objectID></FrameNumberLookup>"
            + "</ArrayOfFrameNumberLookup>");
        Scene();
        // All three bones start inactive, so any that is active afterwards was switched on by the
        // session.
        foreach (string name in new[] { "skull", "heart", "lung" }) Bone(name, 0f, "Body", forceActive: false);

        Open("old.cas", "<AnatomySession><sessionName>Old</sessionName><currentState><frameNumbers>"
            + "<int>1</int><int>2</int><int>99</int></frameNumbers></currentState><dataVersion>2</dataVersion></AnatomySession>");
        Run("wait 2");

        Assert.True(Find("AnatomyRoot/Body/heart").activeSelf && Find("AnatomyRoot/Body/lung").activeSelf);
        Assert.False(Find("AnatomyRoot/Body/skull").activeSelf);
        Assert.Equal(new[] { "Body\theart", "Body\tlung" }, SceneObjectController.use.activeObjectIDs);
        // Frame 99 has no mapping entry, so it yields an empty ID and shows nothing.
        Assert.Equal(string.Empty, CA_FrameNumberMapping.use.GetID(99));
        NoExceptions();
    }

    [Fact]
    public void TheCADataOfAFrameIsLookedUpAndTheFirstOfADuplicateKept()
    {
        if (Isolated()) return;
        WriteResource("allCAData.xml", "<ArrayOfCAData>"
            + "<CAData><defaultLabel>Heart</defaultLabel><frameNumber>3</frameNumber><tags><string>Organs</string></tags></CAData>"
            + "<CAData><defaultLabel>Heart copy</defaultLabel><frameNumber>3</frameNumber></CAData>"
            + "<CAData><defaultLabel>Lung</defaultLabel><frameNumber>4</frameNumber></CAData>"
            + "</ArrayOfCAData>");
        Run("new Data", "add Data ObvoRa.CADataManager", "frames 1");

        CAData data;
        // Frame 3 is listed twice; the entry returned is the first one, labelled Heart and tagged
        // Organs.
        Assert.True(CADataManager.use.GetData(3, out data));
        Assert.Equal("Heart", data.defaultLabel);
        Assert.Equal(new[] { "Organs" }, data.tags);
        Assert.True(CADataManager.use.GetData(4, out data));
        Assert.Equal("Lung", data.defaultLabel);
        // Frame 5 is not listed, so GetData returns false.
        Assert.False(CADataManager.use.GetData(5, out data));
        // The log is expected to hold a line beginning with the duplicated frame number, 3.
        Assert.Contains("[Log] 3", log);
    }
}
