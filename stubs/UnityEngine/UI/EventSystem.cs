// Stand-in for UnityEngine.EventSystems: the EventSystem that keeps the selected object, and the event data handed to UI handlers.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem active;

        /// <summary>The EventSystem enabled last; null when there is none.</summary>
        public static EventSystem current { get { return active != null ? active : null; } }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        void OnEnable() { active = this; }

        void OnDisable() { if (active == this) active = null; }
    }

    public class BaseEventData
    {
        internal readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
