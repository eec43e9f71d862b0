/*
 * Ties a UI Toggle to a panel. On Awake it empties the container and instantiates one copy of the
 * panel prefab there. Each toggle change swaps the background sprite, font and text color between
 * the active and inactive styles, and turning on also raises ToggleActivated.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace JalvaNor.Raccoon.Apps.Instructions
{
    [RequireComponent(typeof(Toggle))]
    public class NavigationControlToggle : MonoBehaviour
    {
        public BasePanel PanelPrefab;
        public GameObject PanelContainer;

        [Header("References")]
        public Image Background;
        public TextMeshProUGUI Text;

        [Header("Background")]
        public Sprite ActiveBackgroundSprite;
        public Sprite InactiveBackgroundSprite;

        [Header("Font")]
        public TMP_FontAsset ActiveFont;
        public TMP_FontAsset InactiveFont;

        [Header("Font color")]
        public Color ActiveFontColor = Color.black;
        public Color InactiveFontColor = Color.black;

        [Header("Events")]
        public UnityEvent ToggleActivated;


        private void Awake()
        {
            // DestroyImmediate is required here: Destroy would keep the child until the end of the
            // frame, so childCount would never drop and the loop would not end.
            while (PanelContainer.transform.childCount > 0)
            {
                DestroyImmediate(PanelContainer.transform.GetChild(0).gameObject);
            }

            var panel = Instantiate(PanelPrefab, PanelContainer.transform);
            panel.transform.localPosition = Vector3.zero;
            panel.transform.localScale = Vector3.one;
        }

        private void OnEnable()
        {
            GetComponent<Toggle>().onValueChanged.AddListener(ToggleValueChanged);
            // Applies the current state at once, so the look is right even if the toggle changed
            // while disabled; if the toggle is on, ToggleActivated fires again.
            ToggleValueChanged(GetComponent<Toggle>().isOn);
        }

        private void OnDisable()
        {
            GetComponent<Toggle>().onValueChanged.RemoveListener(ToggleValueChanged);
        }

        private void ToggleValueChanged(bool isOn)
        {
            if (isOn)
            {
                Background.sprite = ActiveBackgroundSprite;
                Text.font = ActiveFont;
                Text.color = ActiveFontColor;
                ToggleActivated.Invoke();
            }
            else
            {
                Background.sprite = InactiveBackgroundSprite;
                Text.font = InactiveFont;
                Text.color = InactiveFontColor;
            }
        }
    }
}
