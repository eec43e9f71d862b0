// Stand-in for UnityEngine.UI Selectable / Button / Toggle / Slider (Unity UI): clicks fire events when interactable; values clamp and raise onValueChanged; no visual transitions.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        protected virtual void Awake()
        {
            if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
        }

        /// <summary>Enabled, active, interactable and not inside a CanvasGroup that blocks interaction.</summary>
        protected bool CanInteract()
        {
            if (!enabled || !gameObject.activeInHierarchy || !interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanInteract()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool _isOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Raises onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanInteract()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        float _value, _maxValue = 1;

        public RectTransform fillRect;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Setting it clamps the value again.</summary>
        public float maxValue { get { return _maxValue; } set { _maxValue = value; this.value = _value; } }

        /// <summary>Clamped to 0..maxValue; raises onValueChanged when it changes.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                var v = Mathf.Clamp(value, 0, _maxValue);
                if (_value == v) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
