/*
 * BuiltIn writes a two-item session list and two session resources, then opens the session window
 * on its Default tab. The first test checks the rows and opens the first one. It then checks which
 * bones are shown, that only Save As is enabled and that the focus menu is hidden. The second test
 * lists a file that has no resource and checks the fail panel, the unchanged scene, and that Close
 * returns to the tab.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J49 Built-in session list: SessionListFromXML reads Resources <folder>/sessionList into SessionListContentDisplay;
// a click opens the Resources session through OpenSession_PanelManager.GetStreamingSession (a missing one shows the fail
// panel, whose Close goes back to the tab).
public class BuiltInSessionListTests : SessionScene
{
    const string List = Window + "/Default/List/Table";

    /// <summary>
    /// listedFile sets the first row's file, either an existing resource ("heart") or a missing
    /// one.
    /// </summary>
    void BuiltIn(string listedFile)
    {
        // The element is spelled "discription", matching the row field read below.
        WriteResource("DefaultSessions/sessionList.xml", "<?xml version=\"1.0\"?><ArrayOfSessionListItem>"
            + "<SessionListItem><title>Heart</title><discription>The heart alone</discription><sessionFile>" + listedFile + "</sessionFile></SessionListItem>"
            + "<SessionListItem><title>Skull</title><discription>Both bones</discription><sessionFile>skull</sessionFile></SessionListItem>"
            + "</ArrayOfSessionListItem>");
        // The heart session shows only Bone2, and the skull session shows both bones.
        WriteResource("DefaultSessions/heart.xml", SessionXml("Heart", "", Bone2));
        WriteResource("DefaultSessions/skull.xml", SessionXml("Skull", "", Bone1, Bone2));
        Scene();
        Bones();
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(Window + "/Tabs/Default");
        Run("wait 1");
    }

    [Fact]
    public void TheDefaultTabListsTheBuiltInSessionsAndAClickOpensOne()
    {
        if (Isolated()) return;
        BuiltIn("heart");

        // The rows are read in child order, which is the list's order.
        var rows = Find(List).transform.Cast<Transform>().Select(t => t.GetComponent<SessionListDisplayItem>()).ToList();
        Assert.Equal(new[] { "Heart: The heart alone", "Skull: Both bones" }, rows.Select(r => r.title + ": " + r.discription));
        Assert.False(Find(Window + "/Default/List/NoContent").activeSelf);

        // The first row is Heart, so opening it shows only Bone2.
        Click(List + "/systemListItem_1");
        Run("wait 2");
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone2).activeSelf);
        Assert.False(Anatomy(Bone1).activeSelf);
        // a built-in session is saved only under a new name
        Assert.False(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
        Assert.True(Get<UIButton>("UI Root/Toolbar/SaveAs").isEnabled);
        Assert.Equal(FocusPanelLogic.FocusMenuManager.State.hidden, FocusPanelLogic.FocusMenuManager.use.state);
    }

    [Fact]
    public void AListedSessionThatIsMissingShowsTheFailPanelWhoseCloseGoesBackToTheTab()
    {
        if (Isolated()) return;
        // No "lungs" resource is written, so opening the first row fails.
        BuiltIn("lungs");
        Click(List + "/systemListItem_1");
        Run("wait 1");
        Assert.Equal(OpenSession_PanelManager.State.fail, OpenSession_PanelManager.use.state);
        Assert.True(Find(Window + "/Fail").activeSelf);
        Assert.False(Find(Window + "/Default").activeSelf);
        // The failed open leaves the scene as it was.
        Assert.True(Anatomy(Bone1).activeSelf);

        Click(Window + "/Fail/Close");
        // Close returns the window to the caDefault state, with the Default tab shown and the fail
        // panel hidden.
        Assert.Equal(OpenSession_PanelManager.State.caDefault, OpenSession_PanelManager.use.state);
        Assert.True(Find(Window + "/Default").activeSelf);
        Assert.False(Find(Window + "/Fail").activeSelf);
    }
}
