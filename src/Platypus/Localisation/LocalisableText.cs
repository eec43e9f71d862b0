using JalvaNor.Platypus.Util;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// Handles the localisation for a Text component.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalisableText : BaseLocalisable
	{
		public override void OnLocalisationChange()
		{
			// Looked up through LanguageManager's fallback chain on every change, so a key missing
			// everywhere shows as the key text itself.
			GetComponent<Text>().text = LanguageManager.Instance.GetLocalisedString(_key).Format(_args);
		}
	}
	/// <summary>
	/// Handles the localisation for a Text Mesh Pro component.
	/// </summary>
	[RequireComponent(typeof(TMPro.TMP_Text))]
	public class LocalisableTMP : BaseLocalisable
	{
		/// <summary>
		/// Same lookup as LocalisableText, written to a TextMesh Pro component.
		/// </summary>
		public override void OnLocalisationChange()
		{
			GetComponent<TMPro.TMP_Text>().text = LanguageManager.Instance.GetLocalisedString(_key).Format(_args);
		}
	}
}
