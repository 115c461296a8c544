/*
 * Each test returns early through Isolated, builds the annotation scene, tags the skull and jaw
 * through TagsController.Instance and checks each object's own tag list through TagsOf. The undo
 * test shows how the controller groups its steps. Two renames of the same group undo together as
 * one step. ResetUndoCheck sits between those renames and the colour change. The popup test builds
 * its UI with Run command strings, lets one frame pass and then reads the layout that
 * GenerateTagList produced.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// The tag controller's rules (the inspector's group controls that reach them: GroupEditingTests); the tag popup
// (GenerateTagList, which no scene or code of the program opens) over the selection.
public class TagsTests : AnnotationScene
{
    /// <summary>
    /// Reads the tag list straight off the Tags component of a child of AnatomyRoot/Head, so the
    /// asserts see what is stored on the object rather than what the controller's queries report.
    /// </summary>
    List<string> TagsOf(string name)
    {
        return Get<Tags>("AnatomyRoot/Head/" + name).myTags;
    }

    [Fact]
    public void AGroupMadeFromTheSelectionIsRenamedRecolouredClearedAndEachStepUndone()
    {
        if (Isolated()) return;
        Scene(true);
        var both = new List<GameObject> { Find(Skull), Find(Jaw) };

        // With no other groups present, the first new group is named "New Group". A later
        // MakeNewGroup, made while that name is still in use, returns "New Group 1".
        string group = TagsController.Instance.MakeNewGroup();
        TagsController.Instance.AddTagToGOs(group, both);
        Assert.Equal("New Group", group);
        Assert.Equal(new List<string> { "New Group" }, TagsOf("Skull"));

        TagsController.Instance.ChangeGroupName(group, "Head");
        TagsController.Instance.ChangeGroupName("Head", "Head bones");
        // The undos below show the effect of this reset. The colour change undoes as a step of its
        // own, while both renames before the reset revert together in one step.
        TagsController.Instance.ResetUndoCheck();
        TagsController.Instance.SetGroupColor("Head bones", Color.red);
        TagsController.Instance.ClearGroup("Head bones");
        Assert.Empty(TagsOf("Skull"));
        // Clearing takes the members off the group but keeps the group itself and its colour.
        Assert.Equal(Color.red, TagsController.Instance.GetTagData("Head bones").color);

        // Undos run newest first: the clear, then the colour, then both renames at once. The group
        // from MakeNewGroup and its two members outlast all three.
        Undo();
        Assert.Equal(new List<string> { "Head bones" }, TagsOf("Jaw"));
        Undo();
        Assert.NotEqual(Color.red, TagsController.Instance.GetTagData("Head bones").color);
        Undo();
        Assert.Equal(new List<string> { "New Group" }, TagsOf("Skull"));
        Assert.False(TagsController.Instance.DoesTagExist("Head bones"));

        Assert.Equal("New Group 1", TagsController.Instance.MakeNewGroup());
    }

    [Fact]
    public void MembersAreAddedRemovedAndQueriedAndADeletedGroupComesBackOnUndo()
    {
        if (Isolated()) return;
        Scene(true);
        GameObject skull = Find(Skull), jaw = Find(Jaw);
        TagsController.Instance.AddTagToGOs("Head", new List<GameObject> { skull, jaw });
        TagsController.Instance.AddTagToGOs("Cranium", new List<GameObject> { skull });

        // Tags come back in the order they were added, and tagged IDs come back in the order of
        // the object list passed to AddTagToGOs.
        Assert.Equal(new List<string> { "Head", "Cranium" }, TagsController.Instance.GetTagsByID(SkullID));
        Assert.Equal(new List<string> { SkullID, JawID }, TagsController.Instance.GetTaggedObjectsIDs("Head"));
        // GetTagsFor returns only the tags that every object in the list shares, so Cranium, which
        // only the skull has, is left out.
        List<TagData> common = TagsController.Instance.GetTagsFor(new List<GameObject> { skull, jaw });
        Assert.Equal("Head", Assert.Single(common).tagName);

        TagsController.Instance.RemoveTagsFromGOs("Head", new List<GameObject> { jaw });
        Assert.Empty(TagsOf("Jaw"));
        Assert.Empty(TagsController.Instance.GetTagsFor(new List<GameObject> { skull, jaw }));

        // DeleteTag strips the tag from its members. One Undo puts it back in its old place after
        // Head.
        TagsController.Instance.DeleteTag("Cranium");
        Assert.Equal(new List<string> { "Head" }, TagsOf("Skull"));
        Undo();
        Assert.Equal(new List<string> { "Head", "Cranium" }, TagsOf("Skull"));
    }

    [Fact]
    public void TheTagPopupListsTheTagsOfTheSelection()
    {
        if (Isolated()) return;
        Scene(true);
        GameObject skull = Find(Skull);
        TagsController.Instance.AddTagToGOs("Head", new List<GameObject> { skull });
        TagsController.Instance.AddTagToGOs("Cranium", new List<GameObject> { skull });
        Tool("Orbit");
        Click3D(skull);
        // The label under TagButton becomes the prefab that the popup copies for each tag.
        Run("new TagButton/Label", "add TagButton/Label UILabel", "prefab TagButton Tags/TagButton");

        // The popup is built after the Orbit tool has clicked the skull, so GenerateTagList sees
        // the two tags of that selection.
        Run("new Popup/Background",
            "add Popup/Background UISprite",
            "set Popup/Background UISprite.height 20",
            "add Popup GenerateTagList",
            "set Popup GenerateTagList.buttonPrefab #TagButton",
            "frames 1");

        Assert.Equal("Head", Find("Popup/Head").GetComponentInChildren<UILabel>().text);
        Assert.Equal("Cranium", Find("Popup/Cranium").GetComponentInChildren<UILabel>().text);
        // Buttons stack downward in tag order, so Cranium, the second tag, sits below Head. The
        // background grows from the 20 set above to 52 and gets a BoxCollider.
        Assert.Equal(new Vector3(-1, -54, 0), Find("Popup/Cranium").transform.localPosition);
        Assert.Equal(52, Get<UISprite>("Popup/Background").height);
        Assert.NotNull(Find("Popup/Background").GetComponent<BoxCollider>());
    }
}
