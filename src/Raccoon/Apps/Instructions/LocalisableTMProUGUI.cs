namespace JalvaNor.Raccoon.Apps.Instructions
{
    using JalvaNor.Platypus.Localisation;
    using JalvaNor.Platypus.Util;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Child of the Base Localisable.
    /// Implement this component when a single TextMeshProUGUI component needs to be localised.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalisableTMProUGUI : BaseLocalisable {
        /// <summary>
        /// Pulls a new localised value based on the key, and sets the TMPro text to the newly localized string.
        /// </summary>
        public override void OnLocalisationChange() {
            // Re-reads the localised string for the stored key and arguments each time, so the
            // text follows language changes.
            GetComponent<TextMeshProUGUI>().text = LanguageManager.Instance.GetLocalisedString(_key).Format(_args);
        }
    }
}
