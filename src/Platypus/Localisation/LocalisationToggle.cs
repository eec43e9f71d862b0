/*
 * Ties a Toggle to one locale: switching it on makes that locale current, and every localisation
 * change sets the toggle to on only when the current locale equals it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// Method for specifying the language.
	/// Used for settings.
	/// </summary>
	[RequireComponent(typeof(Toggle))]
	public class LocalisationToggle : MonoBehaviour
	{
		public string _locale = string.Empty;

		void OnEnable()
		{
			GetComponent<Toggle>().onValueChanged.AddListener(HandleOnToggleValueChanged);

			LanguageManager.OnChangedLocalisation += HandleOnChangedLocalisation;

			HandleOnChangedLocalisation();
		}

		void OnDisable()
		{
			GetComponent<Toggle>().onValueChanged.RemoveListener(HandleOnToggleValueChanged);

			LanguageManager.OnChangedLocalisation -= HandleOnChangedLocalisation;
		}

		private void HandleOnToggleValueChanged(bool isOn)
		{
			// Switching the toggle off changes nothing.
			if (isOn)
			{
				LanguageManager.CurrentLocale = new Locale(_locale);
			}
		}

		private void HandleOnChangedLocalisation()
		{
			// The listener is detached while isOn is set, so this update doesn't fire back and set
			// the locale again.
			GetComponent<Toggle>().onValueChanged.RemoveListener(HandleOnToggleValueChanged);

			GetComponent<Toggle>().isOn = (LanguageManager.CurrentLocale.Equals(new Locale(_locale)));

			GetComponent<Toggle>().onValueChanged.AddListener(HandleOnToggleValueChanged);
		}
	}

}
