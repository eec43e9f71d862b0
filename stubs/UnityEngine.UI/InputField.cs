// Stand-in for UnityEngine.UI.InputField (Unity UI): stores the text and raises onValueChanged when it changes; the host raises onEndEdit as ending an edit would.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string _text = "";

        public int characterLimit;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        /// <summary>Cut to characterLimit (when above 0); raises onValueChanged when it changes.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
