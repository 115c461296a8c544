/*
 * Checks the Save-As window's tabs and text inputs, and the toolbar's save buttons. The local
 * panel's inputs are tied to SessionManager both ways: retyping the title or description changes
 * the current session, and a SetSessionDisc message updates the old description field. The web tab
 * is offered only when signed in, and a session applied with a cloud path opens the window on it;
 * after that, the tab picked last is where the window opens next. The last test shows Save and
 * Save As following SessionManager's two flags.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J54 Save-As window: FocusMenuManager.ShowSaveAs() with SaveSession_PanelManager, its tabs and inputs.
public class SaveAsWindowTests : SessionScene
{
    static bool Shown(string panel) { return Find(SaveAs + "/" + panel).activeSelf; }

    [Fact]
    public void SaveAsOpensOnTheLocalTabWhereTheTitleAndDescriptionAreTyped()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();

        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");

        Assert.True(Shown("Local"));
        Assert.False(Shown("Web"));
        // Without a sign-in the web tab is not offered.
        Assert.False(Shown("Tabs/Web"));
        Assert.True(Shown("Tabs/Local"));
        UIInput title = Get<UIInput>(SaveAs + "/Local/Title");
        Assert.Equal("Skull lesson", title.value);
        Assert.Equal("Bones of the skull", Get<UIInput>(SaveAs + "/Local/Description").value);

        Retype(SaveAs + "/Local/Title", "Skull, revised");
        Retype(SaveAs + "/Local/Description", "With the jaw");
        // Retyping reaches SessionManager at once, before any save.
        Assert.Equal("Skull, revised", SessionManager.use.currentSessionTitle);
        Assert.Equal("With the jaw", SessionManager.use.currentSessionDiscription);

        // the old description field tells everyone and shows what others set
        Retype(SaveAs + "/Local/OldDescription", "Old field");
        Assert.Equal("Old field", SessionManager.use.currentSessionDiscription);
        Post("SetSessionDisc", "From elsewhere");
        Assert.Equal("From elsewhere", Get<UIInput>(SaveAs + "/Local/OldDescription").value);
    }

    [Fact]
    public void SignedInTheWebTabIsOfferedAndACloudSessionOpensOnIt()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        FullScene();
        SignIn("ann@school.example", "secret123");

        // a session opened from the cloud is saved back there
        SessionManager.use.ApplySessionString(SessionXml("Heart", "", Bone2), true, true, "user-1/private/root/heart");
        Run("wait 2");
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        Assert.True(Shown("Tabs/Web"));
        Assert.True(Shown("Web"));
        Assert.False(Shown("Local"));

        // the tab the user picks is where the next Save-As opens
        Click(SaveAs + "/Tabs/Local");
        Assert.True(Shown("Local"));
        Click(SaveAs + "/Close");
        Run("wait 1");
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        // Closing and reopening keeps the local tab the user picked, over the web tab the cloud
        // session would open on.
        Assert.True(Shown("Local"));
    }

    [Fact]
    public void TheSaveButtonsFollowWhetherTheSessionMayBeSaved()
    {
        if (Isolated()) return;
        Scene();
        Assert.False(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
        Assert.False(Get<UIButton>("UI Root/Toolbar/SaveAs").isEnabled);

        // Save As follows sessionCanBeSavedAs and Save follows sessionCanBeSaved; the buttons
        // change as soon as the flags are set, with no frame waited.
        SessionManager.use.sessionCanBeSavedAs = true;   // what opening a built-in session allows
        Assert.False(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
        Assert.True(Get<UIButton>("UI Root/Toolbar/SaveAs").isEnabled);
        SessionManager.use.sessionCanBeSaved = true;
        Assert.True(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
    }
}
