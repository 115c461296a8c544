// Stand-in for NGUI's UICamera: turns the mouse (or a project's custom input) into NGUI event messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Each frame the first enabled UICamera (highest camera depth) runs onCustomInput, raycasts from the mouse through
// every UICamera's camera (Physics.Raycast against cullingMask & eventReceiverMask) and sends OnHover, OnPress, OnSelect,
// OnClick, OnDoubleClick, OnDragStart, OnDrag, OnDragOver, OnDragOut, OnDragEnd, OnDrop, OnScroll, OnTooltip and OnKey
// to the object hit (else fallThrough, else genericEventHandler), invoking the static delegates alongside.
public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool pressStarted;
        public bool dragStarted;
        internal GameObject lastClicked;
    }

    public delegate void OnScreenResize();
    public delegate void OnCustomInput();
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    const float DoubleClickTime = 0.35f;
    static readonly KeyCode[] navigationKeys =
    {
        KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Escape, KeyCode.Tab,
        KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
    };

    public static BetterList<UICamera> list = new BetterList<UICamera>();

    public static OnScreenResize onScreenResize;
    public static OnCustomInput onCustomInput;
    public static VoidDelegate onClick;
    public static VoidDelegate onDoubleClick;
    public static BoolDelegate onHover;
    public static BoolDelegate onPress;
    public static BoolDelegate onSelect;
    public static FloatDelegate onScroll;
    public static VoidDelegate onDragStart;
    public static VectorDelegate onDrag;
    public static ObjectDelegate onDragOver;
    public static ObjectDelegate onDragOut;
    public static VoidDelegate onDragEnd;
    public static ObjectDelegate onDrop;
    public static KeyCodeDelegate onKey;
    public static BoolDelegate onTooltip;

    public static bool showTooltips = true;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static Camera currentCamera;
    public static ControlScheme currentScheme = ControlScheme.Mouse;
    public static int currentTouchID = -100;
    public static KeyCode currentKey = KeyCode.None;
    public static MouseOrTouch currentTouch;
    public static bool isDragging;
    public static GameObject hoveredObject;
    public static GameObject fallThrough;
    public static GameObject genericEventHandler;

    static GameObject mSelected;
    static MouseOrTouch[] mMouse = { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
    static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
    static GameObject mHover;
    static GameObject mTooltip;
    static float mTooltipTime;
    static int mLastFrame = -1;
    static UICamera mLastHandler;
    static int mScreenWidth, mScreenHeight;

    public bool useMouse = true;
    public bool useKeyboard = true;
    public LayerMask eventReceiverMask = -1;
    public float rangeDistance = -1f;
    public string scrollAxisName = "Mouse ScrollWheel";
    public float tooltipDelay = 1f;
    public bool stickyTooltip = true;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;
    public float touchDragThreshold = 40f;
    public float touchClickThreshold = 40f;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    // Changing it sends OnSelect(false) to the old object and OnSelect(true) to the new one, at the end of the frame
    // (at once when there is no UICamera to wait on).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mChangingSelection) { mNextSelection = value; return; }
            if (mSelected == value) return;
            mNextSelection = value;
            UICamera cam = list.size > 0 ? list[0] : null;
            if (cam != null && cam.gameObject.activeInHierarchy)
            {
                mChangingSelection = true;
                cam.StartCoroutine(cam.ChangeSelection());
            }
            else ApplySelection();
        }
    }

    static GameObject mNextSelection;
    static bool mChangingSelection;

    IEnumerator ChangeSelection()
    {
        yield return new WaitForEndOfFrame();
        mChangingSelection = false;
        ApplySelection();
    }

    static void ApplySelection()
    {
        GameObject old = mSelected;
        if (old == mNextSelection) return;
        mSelected = mNextSelection;
        if (old != null)
        {
            if (onSelect != null) onSelect(old, false);
            Notify(old, "OnSelect", false);
        }
        if (mSelected != null && mSelected == mNextSelection)
        {
            if (onSelect != null) onSelect(mSelected, true);
            Notify(mSelected, "OnSelect", true);
        }
    }

    public static bool inputHasFocus
    {
        get { return mSelected != null && mSelected.activeInHierarchy && mSelected.GetComponent<UIInput>() != null; }
    }

    // The ray from the current camera through the current touch (or the last touch position).
    public static Ray currentRay
    {
        get
        {
            if (currentCamera == null) return new Ray();
            Vector2 p = currentTouch != null ? currentTouch.pos : lastTouchPosition;
            return currentCamera.ScreenPointToRay(new Vector3(p.x, p.y, 0f));
        }
    }

    public static MouseOrTouch GetTouch(int id)
    {
        if (id < 0 && id >= -3) return mMouse[-1 - id];
        MouseOrTouch touch;
        if (!mTouches.TryGetValue(id, out touch))
        {
            touch = new MouseOrTouch();
            mTouches[id] = touch;
        }
        return touch;
    }

    // Sends the message to an active object (any receiver, none required), and to genericEventHandler.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (!NGUITools.GetActive(go)) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        if (genericEventHandler != null && genericEventHandler != go)
            genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    void OnEnable()
    {
        if (!list.Contains(this)) list.Add(this);
        SortList();
    }

    void OnDisable() { list.Remove(this); }

    static float DepthOf(UICamera c)
    {
        Camera cam = c.cachedCamera;
        return cam != null ? cam.depth : 0f;
    }

    static void SortList()
    {
        for (int i = list.size - 1; i >= 0; i--)
            if (list[i] == null) list.RemoveAt(i);
        list.Sort((a, b) => DepthOf(b).CompareTo(DepthOf(a)));
    }

    // Every frame the first camera of the list handles the input for all of them.
    void Update()
    {
        SortList();
        if (list.size == 0 || list[0] != this) return;
        bool newRun = Time.frameCount < mLastFrame || (!ReferenceEquals(mLastHandler, null) && mLastHandler == null);
        if (!newRun && Time.frameCount == mLastFrame) return;
        if (newRun) ResetState();
        mLastFrame = Time.frameCount;
        mLastHandler = this;
        if (Screen.width != mScreenWidth || Screen.height != mScreenHeight)
        {
            bool first = mScreenWidth == 0;
            mScreenWidth = Screen.width;
            mScreenHeight = Screen.height;
            if (!first && onScreenResize != null) onScreenResize();
        }
        if (onCustomInput != null) onCustomInput();
        // This stub feeds only the mouse through ProcessTouch and never reads Input.touches or
        // controller axes, so currentScheme is only ever set to Mouse here; NGUI's UICamera also
        // processes touches and controller input.
        if (useMouse) ProcessMouse();
        if (useKeyboard) ProcessKeys();
    }

    // A new engine run started (the clock went back or the last handler was destroyed): forget the old run's touches and dead subscribers.
    static void ResetState()
    {
        mMouse = new[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
        mTouches = new Dictionary<int, MouseOrTouch>();
        mHover = mTooltip = null;
        mTooltipTime = 0f;
        mScreenWidth = mScreenHeight = 0;
        currentTouch = null;
        isDragging = false;
        lastHit = new RaycastHit();
        onCustomInput = Live(onCustomInput);
        onScreenResize = Live(onScreenResize);
    }

    static T Live<T>(T d) where T : Delegate
    {
        if (d == null) return null;
        Delegate result = null;
        foreach (Delegate part in d.GetInvocationList())
        {
            var owner = part.Target as UnityEngine.Object;
            if (part.Target == null || (object)owner == null || owner != null) result = Delegate.Combine(result, part);
        }
        return (T)result;
    }

    static bool Raycast(Vector3 inPos)
    {
        for (int i = 0; i < list.size; i++)
        {
            UICamera cam = list[i];
            if (cam == null || !cam.enabled || !NGUITools.GetActive(cam.gameObject)) continue;
            Camera c = cam.cachedCamera;
            if (c == null || !c.enabled) continue;
            currentCamera = c;
            Ray ray = c.ScreenPointToRay(inPos);
            int mask = c.cullingMask & (int)cam.eventReceiverMask;
            float dist = cam.rangeDistance > 0f ? cam.rangeDistance : c.farClipPlane - c.nearClipPlane;
            RaycastHit hit;
            // Here the first Physics.Raycast hit for each camera wins. NGUI's UICamera instead
            // collects every hit with RaycastAll and picks the one whose widget is drawn on top.
            if (!Physics.Raycast(ray, out hit, dist, mask)) continue;
            UIPanel panel = NGUITools.FindInParents<UIPanel>(hit.collider.gameObject);
            if (panel != null && !panel.IsVisible(hit.point)) continue;
            lastHit = hit;
            hoveredObject = hit.collider.gameObject;
            return true;
        }
        lastHit = new RaycastHit();
        return false;
    }

    static void Hover(GameObject go, bool state)
    {
        if (go == null) return;
        if (onHover != null) onHover(go, state);
        Notify(go, "OnHover", state);
    }

    static void ShowTooltip(bool show)
    {
        mTooltipTime = 0f;
        if (onTooltip != null && mTooltip != null) onTooltip(mTooltip, show);
        Notify(mTooltip, "OnTooltip", show);
        if (!show) mTooltip = null;
    }

    void ProcessMouse()
    {
        Vector2 pos = Input.mousePosition;
        lastTouchPosition = pos;
        MouseOrTouch m0 = mMouse[0];
        m0.delta = pos - m0.pos;
        m0.pos = pos;
        bool posChanged = m0.delta.sqrMagnitude > 0.001f;
        for (int i = 1; i < 3; i++)
        {
            mMouse[i].pos = pos;
            mMouse[i].delta = m0.delta;
        }

        bool isPressed = false;
        for (int i = 0; i < 3; i++)
            if (Input.GetMouseButton(i) || Input.GetMouseButtonUp(i)) isPressed = true;

        if (!Raycast(Input.mousePosition)) hoveredObject = fallThrough;
        if (hoveredObject == null) hoveredObject = genericEventHandler;
        for (int i = 0; i < 3; i++) mMouse[i].current = hoveredObject;

        bool hoverChanged = m0.last != m0.current;
        if (posChanged || hoverChanged || isPressed) currentScheme = ControlScheme.Mouse;

        if (isPressed) mTooltipTime = 0f;
        else if (posChanged && (!stickyTooltip || hoverChanged))
        {
            if (mTooltipTime != 0f) mTooltipTime = RealTime.time + tooltipDelay;
            else if (mTooltip != null) ShowTooltip(false);
        }

        // The hover follows the mouse while no button is held.
        bool anyHeld = Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
        if (!anyHeld && mHover != null && mHover != m0.current)
        {
            if (mTooltip != null) ShowTooltip(false);
            Hover(mHover, false);
            mHover = null;
        }

        for (int i = 0; i < 3; i++)
        {
            bool pressed = Input.GetMouseButtonDown(i);
            bool unpressed = Input.GetMouseButtonUp(i);
            currentTouch = mMouse[i];
            currentTouchID = -1 - i;
            currentKey = KeyCode.Mouse0 + i;
            if (pressed) currentTouch.pressedCam = currentCamera;
            else if (currentTouch.pressed != null && currentTouch.pressedCam != null) currentCamera = currentTouch.pressedCam;
            ProcessTouch(pressed, unpressed);
            currentKey = KeyCode.None;
        }
        currentTouch = null;

        if (!anyHeld && mHover != m0.current && m0.current != null)
        {
            mTooltipTime = RealTime.time + tooltipDelay;
            mHover = m0.current;
            Hover(mHover, true);
        }
        for (int i = 0; i < 3; i++) mMouse[i].last = m0.current;

        float scroll = Input.GetAxis(scrollAxisName);
        if (scroll != 0f && hoveredObject != null)
        {
            if (onScroll != null) onScroll(hoveredObject, scroll);
            Notify(hoveredObject, "OnScroll", scroll);
        }

        if (mHover != null && showTooltips && mTooltipTime != 0f && mTooltipTime < RealTime.time)
        {
            mTooltip = mHover;
            ShowTooltip(true);
        }
    }

    // Navigation keys go to the selected object as OnKey.
    static void ProcessKeys()
    {
        if (mSelected == null) return;
        foreach (KeyCode key in navigationKeys)
        {
            if (!Input.GetKeyDown(key)) continue;
            currentKey = key;
            if (onKey != null) onKey(mSelected, key);
            Notify(mSelected, "OnKey", key);
            currentKey = KeyCode.None;
            if (mSelected == null) return;
        }
    }

    // Handles currentTouch for this frame: a press, a drag while it is held, and its release.
    public void ProcessTouch(bool pressed, bool unpressed)
    {
        MouseOrTouch touch = currentTouch;
        if (touch == null) return;
        bool isMouse = currentScheme == ControlScheme.Mouse;
        float drag = isMouse ? mouseDragThreshold : touchDragThreshold;
        float click = isMouse ? mouseClickThreshold : touchClickThreshold;
        drag *= drag;
        click *= click;

        if (pressed)
        {
            if (mTooltip != null) ShowTooltip(false);
            touch.pressStarted = true;
            if (touch.pressed != null)
            {
                if (onPress != null) onPress(touch.pressed, false);
                Notify(touch.pressed, "OnPress", false);
            }
            touch.pressed = touch.current;
            touch.dragged = touch.current;
            touch.clickNotification = ClickNotification.BasedOnDelta;
            touch.totalDelta = Vector2.zero;
            touch.dragStarted = false;
            if (touch.pressed != null)
            {
                if (onPress != null) onPress(touch.pressed, true);
                Notify(touch.pressed, "OnPress", true);
            }
            if (touch.pressed != mSelected) selectedObject = touch.pressed;
        }
        else if (touch.pressed != null && (touch.delta.sqrMagnitude != 0f || touch.current != touch.last))
        {
            touch.totalDelta += touch.delta;
            float mag = touch.totalDelta.sqrMagnitude;
            bool justStarted = false;
            if (!touch.dragStarted && (touch.last != touch.current || drag < mag))
            {
                justStarted = true;
                touch.dragStarted = true;
                touch.delta = touch.totalDelta;
            }
            if (touch.dragStarted)
            {
                isDragging = true;
                if (justStarted)
                {
                    if (onDragStart != null) onDragStart(touch.dragged);
                    Notify(touch.dragged, "OnDragStart", null);
                    if (onDragOver != null) onDragOver(touch.current, touch.dragged);
                    Notify(touch.current, "OnDragOver", touch.dragged);
                }
                else if (touch.last != touch.current)
                {
                    if (onDragOut != null) onDragOut(touch.last, touch.dragged);
                    Notify(touch.last, "OnDragOut", touch.dragged);
                    if (onDragOver != null) onDragOver(touch.current, touch.dragged);
                    Notify(touch.current, "OnDragOver", touch.dragged);
                }
                if (onDrag != null) onDrag(touch.dragged, touch.delta);
                Notify(touch.dragged, "OnDrag", touch.delta);
                touch.last = touch.current;
                isDragging = false;
                if (touch.clickNotification == ClickNotification.BasedOnDelta && click < mag)
                    touch.clickNotification = ClickNotification.None;
            }
        }

        if (unpressed)
        {
            touch.pressStarted = false;
            if (mTooltip != null) ShowTooltip(false);
            if (touch.pressed != null)
            {
                if (touch.dragStarted)
                {
                    if (onDragOut != null) onDragOut(touch.last, touch.dragged);
                    Notify(touch.last, "OnDragOut", touch.dragged);
                    if (onDragEnd != null) onDragEnd(touch.dragged);
                    Notify(touch.dragged, "OnDragEnd", null);
                }
                if (onPress != null) onPress(touch.pressed, false);
                Notify(touch.pressed, "OnPress", false);

                if (touch.clickNotification != ClickNotification.None && touch.pressed == touch.current)
                {
                    float time = RealTime.time;
                    GameObject clicked = touch.pressed;
                    if (onClick != null) onClick(clicked);
                    Notify(clicked, "OnClick", null);
                    if (touch.lastClicked == clicked && touch.clickTime + DoubleClickTime > time)
                    {
                        if (onDoubleClick != null) onDoubleClick(clicked);
                        Notify(clicked, "OnDoubleClick", null);
                    }
                    touch.clickTime = time;
                    touch.lastClicked = clicked;
                }
                else if (touch.dragStarted)
                {
                    if (onDrop != null) onDrop(touch.current, touch.dragged);
                    Notify(touch.current, "OnDrop", touch.dragged);
                }
            }
            touch.dragStarted = false;
            touch.pressed = null;
            touch.dragged = null;
        }
    }
}
