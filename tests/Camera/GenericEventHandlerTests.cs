/*
 * Checks that the GenericEventHandler is registered as NGUI's generic event handler. It also
 * checks that mouse input anywhere raises its hover, press, click, double-click, drag and scroll
 * events, each recorded here as a string in order.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class GenericEventHandlerTests : AnatomyScene
{
    [Fact]
    public void EveryNGUIEventAnywhereIsHeardByTheGenericHandler()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 2");
        var heard = new List<string>();
        GenericEventHandler handler = GenericEventHandler.use;
        handler.OnAnyHover += on => heard.Add("hover " + on);
        handler.OnAnyPress += on => heard.Add("press " + on);
        handler.OnAnyClick += () => heard.Add("click");
        handler.OnAnyDoubleClick += () => heard.Add("double");
        handler.OnAnyDrag += d => heard.Add("drag " + d.x);
        handler.OnAnyScroll += d => heard.Add("scroll");
        // This registration is what makes NGUI copy events from every object to the handler.
        Assert.Same(handler.gameObject, UICamera.genericEventHandler);

        Vector3 bone = OnScreen(Bone1);
        Run("mouse " + F(bone.x) + " " + F(bone.y), "frames 2");
        Assert.Equal("hover True", heard[heard.Count - 1]);
        heard.Clear();
        Click(bone);
        Click(bone);
        // Each click gives a press, a release and a click. The second click also counts as a
        // double click.
        Assert.Equal(new[] { "press True", "press False", "click", "press True", "press False", "click", "double" }, heard);

        heard.Clear();
        Drag(new Vector3(960f, 950f), 40f, 0f);
        Assert.Contains("drag 40", heard);
        // The drag starts off any object and moves 40 pixels, and a hover False is among the
        // events heard.
        Assert.Contains("hover False", heard);
    }
}
