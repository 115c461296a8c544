/*
 * Animates UI panels between menus using iTween and a tweened panel alpha. A static field holds
 * the focused menu. Each instance assigns itself to it in Start. The first assignment shows that
 * menu at once; later ones crossfade, sliding and turning the old menu out (then destroying it)
 * while the new one comes in from the opposite side. The shared static direction picks the axis
 * for both halves, so it must be set before the assignment. Dock and UnDock separately fold a menu
 * upward out of view and bring it back.
 */
using UnityEngine;

public class FocusMenuTransition : MonoBehaviour {

    private static FocusMenuTransition _focusedMenu = null;

    public static FocusMenuTransition focusedMenu {
        get {
            return _focusedMenu;
        }
        // The first assignment snaps the menu into place with no animation; each later one
        // animates the old and new menus together, and the old one is destroyed when its exit
        // finishes.
        set {
            if (_focusedMenu == null)
            {
                value.Show();
            }
            else
            {
                _focusedMenu.FadeOut();
                value.FadeIn();
            }
            _focusedMenu = value;
        }
    }

    /// <summary>
    /// Shared by every instance and read when FadeIn or FadeOut runs, so changing it affects the
    /// next transition of any menu.
    /// </summary>
    public static FadeDirection direction = FadeDirection.left;

    public enum FadeDirection { left, right, up, down };

    private UIPanel myPanel;

    float time = 0.75f;
    iTween.EaseType easeType = iTween.EaseType.easeInOutCubic;
    /// <summary>
    /// Local offset in units, used for the slide-in and slide-out start and end points and for the
    /// docked height.
    /// </summary>
    float distance = 400;

    void Start()
    {
        myPanel = GetComponent<UIPanel>();
        // Each menu takes focus as it starts, so the most recently started menu is the focused
        // one.
        focusedMenu = this;
    }

	public void Show()
    {
        myPanel.alpha = 1;

        this.transform.localPosition = Vector3.zero;
        this.transform.localRotation = Quaternion.identity;
    }

    public void Dock()
    {
        Vector3 position = new Vector3(0, distance, 0);
        Vector3 rotation = new Vector3(-90, 0, 0);

        iTween.MoveTo(this.gameObject, iTween.Hash("position", position, "islocal", true, "time", time, "easetype", easeType));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", rotation, "islocal", true, "time", time, "easetype", easeType));
        TweenAlpha.Begin(gameObject, time, 0);

        // Deactivation is scheduled with Invoke rather than a tween callback, which lets UnDock
        // cancel it.
        this.Invoke("MakeInactive", time);
    }

    void MakeInactive() {
        this.gameObject.SetActive(false);
    }

    public void UnDock()
    {
        // Cancels a pending deactivation so that undocking during the dock animation does not end
        // with the object switched off.
        this.CancelInvoke("MakeInactive");
        this.gameObject.SetActive(true);

        iTween.MoveTo(this.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", time, "easetype", easeType));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", time, "easetype", easeType));
        TweenAlpha.Begin(gameObject, time, 1);
    }

    public void FadeIn()
    {
        // Starts fully transparent so the alpha tween fades it in from nothing.
        myPanel.alpha = 0;

        // The entry side mirrors FadeOut's exit side. With left, the new menu starts at (400,0,0)
        // and the old one leaves toward (-400,0,0), so both appear to travel left.
        Vector3 position = new Vector3(distance, 0, 0);
        if (direction == FadeDirection.right)
            position = new Vector3(-distance, 0, 0);
        if (direction == FadeDirection.up)
            position = new Vector3(0, -distance, 0);
        if (direction == FadeDirection.down)
            position = new Vector3(0, distance, 0);

        Quaternion rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        if (direction == FadeDirection.right)
            rotation = Quaternion.Euler(new Vector3(0, -90, 0));
        if (direction == FadeDirection.up)
            rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        if (direction == FadeDirection.down)
            rotation = Quaternion.Euler(new Vector3(-90, 0, 0));

        this.transform.localPosition = position;
        this.transform.localRotation = rotation;

        iTween.MoveTo(this.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", time, "easetype", easeType));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", time, "easetype", easeType));
        TweenAlpha.Begin(gameObject, time, 1);
    }

    public void FadeOut()
    {
        Vector3 position = new Vector3(-distance, 0, 0);
        if (direction == FadeDirection.right)
            position = new Vector3(distance, 0, 0);
        if (direction == FadeDirection.up)
            position = new Vector3(0, distance, 0);
        if (direction == FadeDirection.down)
            position = new Vector3(0, -distance, 0);

        Vector3 rotation = new Vector3(0, -90, 0);
        if (direction == FadeDirection.right)
            rotation = new Vector3(0, 90, 0);
        if (direction == FadeDirection.up)
            rotation = new Vector3(-90, 0, 0);
        if (direction == FadeDirection.down)
            rotation = new Vector3(90, 0, 0);

        // Only the move carries the completion callback. When it ends, iTween calls
        // OnFadeOutComplete on this object, which destroys it.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", position, "islocal", true, "time", time, "easetype", easeType, "oncomplete", "OnFadeOutComplete"));
        iTween.RotateTo(this.gameObject, iTween.Hash("rotation", rotation, "islocal", true, "time", time, "easetype", easeType));
        TweenAlpha.Begin(gameObject, time, 0);
    }

    void OnFadeOutComplete()
    {
        Destroy(this.gameObject);
    }
}
