/*
 * Drives the three annotation inspectors. Each test posts data for a landmark, a note or a callout
 * and waits for it to appear. It then clicks the annotation to open its panel and checks that the
 * panel's widgets change the live component. Finally, hiding or deleting the annotation must
 * return the bar to the general panel. The landmark and callout are read as children of the heart,
 * and the note as a child of the object tagged NoteRoot.
 */
using System.Collections.Generic;
using System.Linq;
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J228 landmark inspector, J229 note inspector, J230 callout inspector.
public class AnnotationInspectorTests : InspectorTest
{
    [Fact]
    public void ALandmarkInspectorRenamesRecoloursAndHidesThePin()
    {
        if (Isolated()) return;
        Editor();
        // The parent ID joins the model name and the object name with a tab, the same form the
        // other tests use for object IDs.
        var data = new LandmarkData { parentObjectID = "Body\theart", frame = 1, label = "Apex", color = Color.white, localPosition = new Vector3(0, 0.5f, -0.5f) };
        Post("RestoreLandmarks", new List<LandmarkData> { data });
        Run("wait 1.2");
        // The pin is fetched before the click so its label and colour can be read after the
        // widgets change them.
        Landmark pin = Find(Model + "heart").GetComponentInChildren<Landmark>();

        Click(Model + "heart/Pin(Clone)");
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.landmark, InspectorController.use.shownPanel);
        Assert.Equal(new[] { "LabelWidget", "ActionsWidget", "AppearanceWidget" }, Shown());
        Assert.Equal("Apex", Shown<ObjectLabelWidget>().textInputBox.value);
        // The landmark's appearance widget is shown with its slider hidden.
        Assert.False(Shown<AppearanceWidget>().slider.gameObject.activeSelf);

        // Retyping the label field writes straight through to the pin's label.
        Retype("UI Root/Inspector/Content/LabelWidget(Clone)/Input", "Cardiac apex");
        Assert.Equal("Cardiac apex", pin.label);

        Press("Red Head");
        Assert.Equal(Color.red, pin.color);

        Press("Hide");
        // Hide leaves no visible landmark and also drops the selection.
        Assert.Empty(LandmarksController.use.GetAllVisibleLandmarks());
        Assert.Empty(CASelection.use.selection);
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();
    }

    [Fact]
    public void ANoteInspectorResizesRecoloursAndDeletesTheNote()
    {
        if (Isolated()) return;
        Editor();
        var data = new NoteData { guid = System.Guid.NewGuid(), text = "Remember", viewportPosition = new Vector2(0.1f, 0.2f), fontSize = 24,
            backgroundColor = new Color(1, 1, 0, 0.5f) };
        Post("MakeNote", data);
        Run("frames 2");
        Note note = GameObject.FindWithTag("NoteRoot").GetComponentInChildren<Note>();

        Click(note.transform.Find("Input").gameObject);
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.note, InspectorController.use.shownPanel);
        // The note panel has no label widget but two appearance widgets, one for text and one for
        // background.
        Assert.Equal(new[] { "ActionsWidget", "AppearanceWidget", "AppearanceWidget" }, Shown());
        Assert.Equal("Delete Note", Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Delete").tooltip);
        // Index 1 is the second appearance widget, whose slider matches the 0.5 alpha the note
        // data gave its background.
        Assert.Equal(0.5f, Shown<AppearanceWidget>(1).slider.GetCurrentPercent(), 3);

        Press("Bigger");
        // Bigger is only checked to raise the font above the 24 set in the data, not by how much.
        Assert.True(note.GetComponentInChildren<UILabel>().fontSize > 24);
        Press("Black Text");
        Assert.Equal(Color.black, note.GetComponentInChildren<UILabel>().color);
        Press("Red Background");
        Assert.Equal(Utilities.ColorFromInts(221, 0, 0).r, note.myBackground.color.r, 3);

        Press("Delete");
        Run("wait 1");
        // After a second the note root no longer holds any note, and the bar is back on the
        // general panel.
        Assert.Null(GameObject.FindWithTag("NoteRoot").GetComponentInChildren<Note>());
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();
    }

    [Fact]
    public void ACalloutInspectorShrinksRecoloursAndDeletesTheCallout()
    {
        if (Isolated()) return;
        Editor();
        var data = new CalloutData { parentObjectID = "Body\theart", text = "Aorta", rootPosition = new Vector3(0, 0, -0.5f),
            rootRotation = Quaternion.identity, labelPosition = new Vector3(1, 1, -2.5f), labelRotation = Quaternion.identity };
        Post("MakeCallout", data);
        Run("wait 1");
        Callout callout = Find(Model + "heart").GetComponentInChildren<Callout>();
        // The size is kept before Smaller so the shrink can be checked against it.
        float size = callout.myData.size;

        Click(callout.myInput.gameObject);
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.callout, InspectorController.use.shownPanel);
        // Like the note panel, the callout panel shows no label widget.
        Assert.Equal(new[] { "ActionsWidget", "AppearanceWidget", "AppearanceWidget" }, Shown());

        Press("Smaller");
        Assert.True(callout.myData.size < size);
        Press("White Text");
        Assert.Equal(Color.white, callout.myInput.label.color);
        Press("Black Background");
        Assert.Equal(Color.black, callout.myBackground.color);

        Press("Delete");
        Run("wait 1");
        Assert.Null(Find(Model + "heart").GetComponentInChildren<Callout>());
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();
    }
}
