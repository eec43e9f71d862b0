// Stand-in for UnityEngine.EventSystems.UIBehaviour / EventSystem (Unity UI): keeps the selected object; no input module or raycasting.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;

        /// <summary>The last enabled EventSystem (one the host made), else one made on first use.</summary>
        public static EventSystem current
        {
            get
            {
                if (_current == null)
                    _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
        }

        /// <summary>The selected object; the host sets it as a tap on a selectable would.</summary>
        public GameObject currentSelectedGameObject;

        void OnEnable() { _current = this; }
    }
}
