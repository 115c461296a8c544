/*
 * Exercises the list and grid layout components by building them through Run's script commands and
 * asserting local positions and sizes. GridList sets up a centred grid of 100×50 cells that moves
 * instantly and receives its items as an object list; Widget adds a UIWidget of a given size to a
 * path. The tests cover grid order and reordering, line limits and arrangement, expandable lists
 * stacked by index, lists of items with their own heights, nested collapsible rows, and a folded
 * slide list that a long-press drag rearranges and that then posts UpdateSlideIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ListsAndGridsTests : PlayerTest
{
    Vector3 At(string path) { return Find(path).transform.localPosition; }

    /// <summary>
    /// The items are first created as children and then passed as "#Grid/A;#Grid/B;..." references,
    /// so the grid gets them in the order given.
    /// </summary>
    void GridList(string arrangement, int maxPerLine, params string[] items)
    {
        Run("new Grid",
            "add Grid UIGrid_List",
            "set Grid UIGrid_List.arrangement " + arrangement,
            "set Grid UIGrid_List.maxPerLine " + maxPerLine,
            "set Grid UIGrid_List.cellWidth 100",
            "set Grid UIGrid_List.cellHeight 50",
            "set Grid UIGrid_List.center true",
            "set Grid UIGrid_List.moveInstant true");
        foreach (string item in items) Run("new Grid/" + item);
        Run("set Grid UIGrid_List.objectList " + string.Join(";", System.Array.ConvertAll(items, i => "#Grid/" + i)), "frames 1");
    }

    [Fact]
    public void TheGridListPlacesItemsInListOrderAndMovesThemWhenReordered()
    {
        if (Isolated()) return;
        GridList("Horizontal", 0, "A", "B", "C");
        // Three 100-wide cells centred on the origin put A at -100, B at 0 and C at 100.
        Assert.Equal(new Vector3(-100, 0, 0), At("Grid/A"));
        Assert.Equal(new Vector3(100, 0, 0), At("Grid/C"));

        var grid = Get<UIGrid_List>("Grid");
        // Moving C to index 0 shifts the others along, so C takes -100 and A takes 0, with no
        // frame stepped.
        grid.SetGOIndex(Find("Grid/C"), 0);
        Assert.Equal(new Vector3(-100, 0, 0), At("Grid/C"));
        Assert.Equal(new Vector3(0, 0, 0), At("Grid/A"));

        // a smooth grid places its children by name
        Run("new Smooth/b", "new Smooth/a",
            "add Smooth UIGrid_SmoothMove",
            "set Smooth UIGrid_SmoothMove.sorted true",
            "set Smooth UIGrid_SmoothMove.cellWidth 60",
            "frames 30");
        // b was created first, but sorting by name puts a in the first cell and b one 60-wide cell
        // along; the 30 frames give the smooth move time to arrive.
        Assert.Equal(Vector3.zero, At("Smooth/a"));
        Assert.Equal(new Vector3(60, 0, 0), At("Smooth/b"));
    }

    [Fact]
    public void AGridWithALineLimitIsCentredAndSizedByOneLineMoreThanItsItemsFill()
    {
        if (Isolated()) return;
        // two per row, four items: centred and sized as three columns of two rows
        GridList("Horizontal", 2, "A", "B", "C", "D");
        // Trace: the grid is three 100-wide columns by two 50-high rows, so the column centres are
        // -100, 0 and 100 and the row centres 25 and -25; A is column 0, row 0, and D is column 1,
        // row 1.
        Assert.Equal(new Vector3(-100, 25, 0), At("Grid/A"));
        Assert.Equal(new Vector3(0, -25, 0), At("Grid/D"));
        Assert.Equal(new Vector2(300, 100), Get<UIGrid_List>("Grid").CalculateListSize());

        // two per column: the third item starts the second column
        Get<UIGrid_List>("Grid").RemoveGOFromList(Find("Grid/D"));
        // The new arrangement takes effect through the explicit Reposition; with D gone, A and B
        // fill the first column and C starts the second.
        Get<UIGrid_List>("Grid").arrangement = UIGrid_List.Arrangement.Vertical;
        Get<UIGrid_List>("Grid").Reposition();
        // Two columns by two rows make 200×100, with column centres at -50 and 50 and row centres
        // at 25 and -25.
        Assert.Equal(new Vector3(-50, -25, 0), At("Grid/B"));
        Assert.Equal(new Vector3(50, 25, 0), At("Grid/C"));
        Assert.Equal(new Vector2(200, 100), Get<UIGrid_List>("Grid").CalculateListSize());
    }

    float Y(string path) { return Find(path).transform.localPosition.y; }

    void Widget(string path, int height, int width = 200)
    {
        Run("new " + path, "add " + path + " UIWidget", "set " + path + " UIWidget.height " + height, "set " + path + " UIWidget.width " + width);
    }

    [Fact]
    public void ExpandableListsStackTheirItemsAndFoldAway()
    {
        if (Isolated()) return;
        // an expandable list: items stacked by index, 3 pixels apart
        Widget("News/List", 0);
        Run("add News/List ExpandoList_Container");
        // The items are created in reverse, index 2 first, so the asserts show stacking by index
        // rather than by child order.
        for (int i = 2; i >= 0; i--)
        {
            Widget("News/List/Item" + i, 20);
            Run("add News/List/Item" + i + " ExpandoList_Item", "set News/List/Item" + i + " ExpandoList_Item.index " + i);
        }
        Run("frames 1");
        // Each 20-high item steps down 23 (20 plus the 3 gap), giving 0, -23 and -46; the
        // container is 3×20 + 2×3 = 66.
        Assert.Equal(-23f, Y("News/List/Item1"));
        Assert.Equal(-46f, Y("News/List/Item2"));
        Assert.Equal(66, Get<UIWidget>("News/List").height);

        // Raising item 0 to 40 pushes item 2 down to -(40+3+20+3) = -66 and the container to 86,
        // without a frame being stepped.
        Run("set News/List/Item0 ExpandoList_Item.height 40");
        Assert.Equal(-66f, Y("News/List/Item2"));
        Assert.Equal(86, Get<UIWidget>("News/List").height);

        // Folding deactivates the items and collapses the container to a height of 0.
        Get<ExpandoList_Container>("News/List").ToggleListVisibility();
        Assert.False(Find("News/List/Item1").activeSelf);
        Assert.Equal(0, Get<UIWidget>("News/List").height);

        // a list of items of their own heights, 5 pixels apart
        Widget("Slides/A", 30);
        Widget("Slides/B", 50);
        Run("add Slides/B UI_DynamicListContainerSize");
        Widget("Slides/C", 10);
        Run("add Slides UI_List_DynamicSize",
            "set Slides UI_List_DynamicSize.verticalPadding 5",
            "set Slides UI_List_DynamicSize.moveInstant true",
            "set Slides UI_List_DynamicSize.objectList #Slides/A;#Slides/B;#Slides/C",
            "frames 1");
        Assert.Equal(-40f, Y("Slides/C"));   // B has no collider, so no size of its own yet
        // Once B reports its 50, C moves down to -(30+5+50+5) = -90.
        Get<UI_DynamicListContainerSize>("Slides/B").SetMySize(new Vector2(200, 50));
        Assert.Equal(-90f, Y("Slides/C"));
        // The list size of 105 equals the 90 pixels of items plus three 5-pixel paddings; the
        // point y=-40 lies inside B, which spans -35 to -85.
        Assert.Equal(105f, Get<UI_List_DynamicSize>("Slides").listSize);
        Assert.Equal(1, Get<UI_List_DynamicSize>("Slides").IsOverIndex(new Vector3(0, -40, 0)));
    }

    // Waits for the engine stand-in: SetActive(false) sends no OnDisable (Engine.HierarchyActivationChanged walks
    // SelfAndDescendants(false) after the object's own flag is already off), and the sub-row unregisters in OnDisable.
    [Fact]
    public void CollapsingANestedRowHidesItsSubRowsAndShrinksThePanel()
    {
        if (Isolated()) return;
        // a collapsible row holds a sub-row, 5 pixels below the panel's own 30 and 10 in
        Widget("Panel", 0);
        Run("add Panel NestedExpando", "set Panel NestedExpando.baseHeight 30");
        Widget("Panel/Row", 0);
        Run("add Panel/Row NestedExpando_CollapsibleItem",
            "set Panel/Row NestedExpando_CollapsibleItem.offset 10,5",
            "set Panel/Row NestedExpando_CollapsibleItem.baseHeight 20");
        Widget("Panel/Row/Sub", 0);
        Run("add Panel/Row/Sub NestedExpando", "set Panel/Row/Sub NestedExpando.baseHeight 20", "frames 1");
        // Trace: the row is its own 20 plus the sub-row's 20, which is 40; it is placed 10 in and
        // 5 below the panel's 30, so at (10,-35), and is 200-10 = 190 wide; the panel is 30+5+40 =
        // 75.
        Assert.Equal(40, Get<UIWidget>("Panel/Row").height);
        Assert.Equal(75, Get<UIWidget>("Panel").height);
        Assert.Equal(new Vector3(10, -35, 0), Find("Panel/Row").transform.localPosition);
        Assert.Equal(190, Get<UIWidget>("Panel/Row").width);

        // A click collapses the row: the sub-row is deactivated, the row drops back to its 20 and
        // the panel to 30+5+20 = 55; a second click restores 75.
        Run("send Panel/Row OnClick");
        Assert.False(Find("Panel/Row/Sub").activeSelf);
        Assert.Equal(20, Get<UIWidget>("Panel/Row").height);
        Assert.Equal(55, Get<UIWidget>("Panel").height);
        Run("send Panel/Row OnClick");
        Assert.Equal(75, Get<UIWidget>("Panel").height);
    }

    // Nothing else observes the list's "UpdateSlideIndex" here (the presenter's slide list does in the program).
    class SlideIndexListener : MonoBehaviour
    {
        /// <summary>
        /// Counts each UpdateSlideIndex notification received.
        /// </summary>
        public int heard;
        /// <summary>
        /// It registers in Awake, so it is already listening before the list is built.
        /// </summary>
        void Awake() { NotificationCenter.DefaultCenter().AddObserver(this, "UpdateSlideIndex"); }
        void UpdateSlideIndex() { heard++; }
    }

    [Fact]
    public void TheFoldedSlideListFoldsWhatDoesNotFitAndALongPressDragReorders()
    {
        if (Isolated()) return;
        var listener = new GameObject("Listener").AddComponent<SlideIndexListener>();
        Widget("Slides", 300);
        Run("add Slides FoldedListContainer", "new Indicator", "add Indicator UIWidget");
        for (int i = 0; i < 3; i++)
        {
            Widget("Slides/Slide" + i, 50);
            Run("add Slides/Slide" + i + " FoldedListItem");
        }
        Run("add Slides/Slide0 FoldedListItem_Rearrange",
            "set Slides/Slide0 FoldedListItem_Rearrange.dragIndicator #Indicator",
            "frames 1");
        // Three 50-high slides in a 300-high container sit 54 apart, starting at -2, and none is
        // folded.
        Assert.Equal(new[] { -2f, -56f, -110f }, new[] { Y("Slides/Slide0"), Y("Slides/Slide1"), Y("Slides/Slide2") });

        // hold the first slide, drag it down past the second, let go
        Run("send Slides/Slide0 OnPress true", "frames 15", "send Slides/Slide0 OnDrag 0,-60");
        // Slide1 takes the top place at -2, and Slide0 takes the second at -56.
        Assert.Equal(new[] { -2f, -56f }, new[] { Y("Slides/Slide1"), Y("Slides/Slide0") });
        Run("send Slides/Slide0 OnPress false", "frames 1");
        // Letting go posts exactly one UpdateSlideIndex.
        Assert.Equal(1, listener.heard);
        Assert.Equal(3, Find("Slides").transform.childCount);   // the drag indicator is gone

        // a list longer than its panel: the last slide folds away; dragging the list folds the first
        Run("set Slides UIWidget.height 120");
        // After the height change, UpdateListHeight and Arrange are called directly to lay the
        // list out again; at 120 high only the first two slides fit, so Slide2 is turned away from
        // identity, that is, folded.
        Get<FoldedListContainer>("Slides").UpdateListHeight();
        Get<FoldedListContainer>("Slides").Arrange();
        Assert.Equal(Quaternion.identity, Find("Slides/Slide1").transform.localRotation);
        Assert.NotEqual(Quaternion.identity, Find("Slides/Slide2").transform.localRotation);
        // After the reorder Slide1 is first in the list, so dragging the list up by 162 folds
        // Slide1.
        Run("send Slides/Slide2 OnDrag 0,162");
        Assert.NotEqual(Quaternion.identity, Find("Slides/Slide1").transform.localRotation);
    }
}
