// Stand-in for NGUI's UIButtonMessage: sends functionName to its target (or itself) when its trigger happens.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    /// <summary>
    /// These handlers run even while this component is disabled, because Unity's SendMessage
    /// reaches disabled scripts. NGUI's UIButtonMessage checks enabled before sending.
    /// </summary>
    void OnHover(bool isOver)
    {
        if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
    }

    void OnPress(bool isPressed)
    {
        if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
    }

    void OnClick() { if (trigger == Trigger.OnClick) Send(); }

    void OnDoubleClick() { if (trigger == Trigger.OnDoubleClick) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (includeChildren) go.BroadcastMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
