/*
 * Checks InputOnGhostObject, a coloured box that fades in, turns its hover colour under the mouse
 * and reports clicks to a listener object. Ghost() builds that box with a renderer, collider and
 * two colours, and points it at a "Listener" object whose Listener component records the
 * GameObject passed to ClickOnGhost. One test runs the whole path from fade-in through hover and
 * click to a faded removal. The other turns acceptNGUIInput off and checks that hover and clicks
 * change nothing and that DestroyGhost(true) removes the box within one frame.
 */
using UnityEngine;
using Xunit;

public class GhostObjectTests : AnatomyScene
{
    // Stands where the ghost's listener goes: nothing in the program receives "ClickOnGhost" yet.
    class Listener : MonoBehaviour
    {
        public GameObject clicked;
        void ClickOnGhost(GameObject ghost) { clicked = ghost; }
    }

    /// <summary>
    /// Reads the renderer's material colour, which the ghost changes for its fade and hover.
    /// </summary>
    static Color Shown(string path) { return Find(path).GetComponent<Renderer>().material.color; }

    /// <summary>
    /// Compares colours with a tolerance of 0.01.
    /// </summary>
    static void Near(Color expected, Color actual) { NearColor(expected, actual, 0.01f); }

    void Ghost()
    {
        CAScene();
        OpenLesson();
        Run("new Ghost",
            "add Ghost MeshRenderer",
            "get Ghost MeshRenderer.material",
            "add Ghost BoxCollider",
            "add Ghost InputOnGhostObject",
            "set Ghost InputOnGhostObject.normalColor 0,0,1,0.5",
            "set Ghost InputOnGhostObject.hoverColor 1,1,0,0.8",
            "new Listener",
            "set Ghost InputOnGhostObject.listener #Listener");
        Find("Listener").AddComponent<Listener>();
    }

    [Fact]
    public void AGhostFadesInLightsUpUnderTheMouseAndReportsItsClick()
    {
        if (Isolated()) return;
        Ghost();
        Run("frames 2");
        // Two frames in, the ghost is still nearly transparent; after 1.1 s it has reached its
        // normal colour.
        Assert.True(Shown("Ghost").a < 0.1f);
        Run("wait 1.1");
        Near(new Color(0f, 0f, 1f, 0.5f), Shown("Ghost"));

        Run("mouse 960 540", "wait 0.3");
        Near(new Color(1f, 1f, 0f, 0.8f), Shown("Ghost"));
        Run("mouse 10 10", "wait 0.3");
        Near(new Color(0f, 0f, 1f, 0.5f), Shown("Ghost"));

        // The click lands on the screen point the hover used, so the ghost's collider is hit.
        Click(new Vector3(960f, 540f));
        Assert.Same(Find("Ghost"), Find("Listener").GetComponent<Listener>().clicked);

        Get<InputOnGhostObject>("Ghost").DestroyGhost(false);
        // DestroyGhost(false) turns the collider off at once but keeps the object until it has
        // faded, which takes under 0.6 s.
        Assert.False(Find("Ghost").GetComponent<Collider>().enabled);
        Run("wait 0.6");
        Assert.Null(GameObject.Find("Ghost"));
    }

    [Fact]
    public void AGhostThatTakesNoInputIgnoresHoverAndClicks()
    {
        if (Isolated()) return;
        Ghost();
        Run("set Ghost InputOnGhostObject.acceptNGUIInput false", "wait 1.1");

        Run("mouse 960 540", "wait 0.3");
        Near(new Color(0f, 0f, 1f, 0.5f), Shown("Ghost"));
        Click(new Vector3(960f, 540f));
        Assert.Null(Find("Listener").GetComponent<Listener>().clicked);

        Get<InputOnGhostObject>("Ghost").DestroyGhost(true);
        Run("frames 1");
        Assert.Null(GameObject.Find("Ghost"));
    }
}
