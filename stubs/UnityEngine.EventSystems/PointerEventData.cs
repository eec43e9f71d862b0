// Stand-in for UnityEngine.EventSystems event data (Unity UI): the host fills it in and passes it to the handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem) { _eventSystem = eventSystem; }

        /// <summary>The event system's selected object.</summary>
        public GameObject selectedObject
        {
            get { return _eventSystem.currentSelectedGameObject; }
            set { _eventSystem.currentSelectedGameObject = value; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
