/*
 * Walks a group through its life in the inspector. The group is created from the heart's empty
 * groups widget and renamed and recoloured in the edit panel. It is then filled with the heart
 * from the group list panel, and finally cleared and deleted after a right click opens it again.
 * ModeButton finds a mode button by object name anywhere under the content, because Press only
 * looks for action buttons, swatches and group buttons.
 */
using System.Linq;
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J231 group editing.
public class GroupEditingTests : InspectorTest
{
    /// <summary>Clicks a mode button (add, edit, or their "no groups" forms) of a shown group widget.</summary>
    void ModeButton(string name)
    {
        // First throws when no transform has the name, so a missing mode button fails the test at
        // this point.
        GameObject button = Content.GetComponentsInChildren<Transform>().First(t => t.name == name).gameObject;
        Click(button);
        Run("wait 2");
    }

    [Fact]
    public void AGroupIsMadeRenamedRecolouredFilledAndDeleted()
    {
        if (Isolated()) return;
        Editor();
        Pick(Model + "heart");
        Run("mouse 50 50 0", "wait 2");
        Assert.True(Content.GetComponentsInChildren<Transform>().Any(t => t.name == "NoGroupsAdd"));

        ModeButton("NoGroupsAdd");
        Assert.Equal(InspectorController.ShownPanel.editGroup, InspectorController.use.shownPanel);
        Assert.Equal(new[] { "LabelWidget", "ActionsWidget", "AppearanceWidget", "Done" }, Shown());
        // A new group gets a generated name, which is read back from the edit panel rather than
        // written into the test.
        string made = Inspector_GroupEdit.use.startingGroupName;
        Assert.True(TagsController.Instance.DoesTagExist(made));
        Assert.Equal(made, Shown<ObjectLabelWidget>().textInputBox.value);

        Retype("UI Root/Inspector/Content/LabelWidget(Clone)/Input", "Valves");
        Assert.True(TagsController.Instance.DoesTagExist("Valves"));
        // Renaming moves the tag: the new name exists and the generated one is gone.
        Assert.False(TagsController.Instance.DoesTagExist(made));
        Press("Green");
        // The Green swatch's colour is rebuilt from the same HSB values so it can be compared
        // exactly.
        Color green = new HSBColor(0.275f, 0.337f, 0.855f).ToColor();
        Assert.Equal(green, TagsController.Instance.GetTagData("Valves").color);
        Click(Shown<InspectorDoneButton>().gameObject);
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        Assert.Equal("Valves", Content.GetComponentsInChildren<SimpleButtons>().Single().text);

        // the heart's group list: add it to Valves
        Pick(Model + "heart");
        ModeButton("NoGroupsEdit");
        Assert.Equal(InspectorController.ShownPanel.editGroupList, InspectorController.use.shownPanel);
        // The list panel shows two groups widgets: index 0 holds the groups the object is in, and
        // index 1 those it is not in.
        Assert.Equal(new[] { "GroupsWidget", "GroupsWidget", "Done" }, Shown());
        Assert.Equal("Not In Groups", Shown<ButtonGroupWidget>(1).containerLabel);
        Click(Content.GetComponentsInChildren<SimpleButtons>().First(s => s.text == "Valves").gameObject);
        Run("wait 2");
        // Clicking Valves tags the heart and moves its button from the second widget to the first.
        Assert.Equal(new[] { "Body\theart" }, TagsController.Instance.GetTaggedObjectsIDs("Valves"));
        Assert.Equal("Valves", Shown<ButtonGroupWidget>(0).GetComponentInChildren<SimpleButtons>().text);
        Assert.Null(Shown<ButtonGroupWidget>(1).GetComponentInChildren<SimpleButtons>());
        Click(Shown<InspectorDoneButton>().gameObject);
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);

        // a right click on the group opens it for editing; Clear empties it, Delete removes it
        Press("Valves", 1);
        Assert.Equal(InspectorController.ShownPanel.editGroup, InspectorController.use.shownPanel);
        Press("Clear");
        Assert.Empty(TagsController.Instance.GetTaggedObjectsIDs("Valves"));
        Press("Delete");
        Assert.False(TagsController.Instance.DoesTagExist("Valves"));
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);
        NoExceptions();
    }
}
