// Stand-in for TMPro.TMP_InputField (TextMeshPro): stores the text and raises onValueChanged when it changes; activating it selects it in the EventSystem.
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        string _text = "";

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>Gives the field the focus: it becomes the EventSystem's selected object.</summary>
        public void ActivateInputField()
        {
            EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }
}
