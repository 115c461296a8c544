// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, InputField and Text: they keep their state, a pointer click (from the host's `send PATH OnPointerClick`) does what a click does, and a field's new text calls its onValueChanged.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        internal bool Clickable { get { return isActiveAndEnabled && interactable; } }

        /// <summary>The nearest active, interactable Selectable above this one (by world position y), or null.</summary>
        public Selectable FindSelectableOnUp() { return Nearest(1f); }

        public Selectable FindSelectableOnDown() { return Nearest(-1f); }

        Selectable Nearest(float direction)
        {
            Vector3 here = transform.position;
            return FindObjectsOfType<Selectable>()
                .Where(s => s != this && s.Clickable && (s.transform.position.y - here.y) * direction > 0f)
                .OrderBy(s => Vector3.Distance(s.transform.position, here))
                .FirstOrDefault();
        }
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        string current = "";

        /// <summary>A new text (typed, or set by code) calls onValueChanged with it.</summary>
        public string text
        {
            get { return current; }
            set
            {
                if (current == value) return;
                current = value ?? "";
                onValueChanged.Invoke(current);
            }
        }

        /// <summary>A click puts the caret in the field: it becomes the event system's selected object.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            EventSystem system = eventData != null && eventData.eventSystem != null ? eventData.eventSystem : EventSystem.current;
            if (Clickable && system != null) system.SetSelectedGameObject(gameObject);
        }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
