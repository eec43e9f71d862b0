using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// The helper class for all localisation actions.
	/// </summary>
	public class LanguageManager
	{
		public static readonly string PREFS_SAVED_LOCALE = "localisation_saved_locale";


		#region Properties

		/// <summary>
		/// Returns the instance of the LanguageManager.
		/// </summary>
		private static LanguageManager instance = null;

		/// <summary>
		/// Indicates whether this instance is initialized.
		/// </summary>
		private static bool initialized = false;

		/// <summary>
		/// The debug flag to check for localisation errors.
		/// </summary>
		private static bool debug = false;

		/// <summary>
		/// List of declared Languages
		/// </summary>
		private List<Language> languages = new List<Language>();

		/// <summary>
		/// The default locale, defined in the LanguageManagerSettings.
		/// </summary>
		private Locale defaultLocale = null;

		/// <summary>
		/// The current locale.
		/// </summary>
		private Locale currentLocale = null;

		/// <summary>
		/// The locale priority list.
		/// </summary>
		private List<Locale> localePriorityList = new List<Locale>();

		/// <summary>
		/// The merge enum for default language merging.
		/// </summary>
		private Language.MergeEnum defaultMergeEnum = Language.MergeEnum.NONE;

		#endregion Properties

		#region DLL Imports
		[DllImport("__Internal")]
		private static extern string _GetDeviceLocale();

		#endregion

		#region Events

		#region ChangedLocalisation Event
		/// <summary>
		/// The delegate to handle the changed language event.
		/// </summary>
		public delegate void ChangedLocalisation();

		public static event ChangedLocalisation OnChangedLocalisation;
		#endregion

		#endregion Events

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="LanguageManager"/> class.
		/// </summary>
		private LanguageManager()
		{

		}
		#endregion Constructor

		#region Public Functions
		public static Locale GetDeviceLocale()
		{
			string locale = string.Empty;

			#region Platform Defines

#if UNITY_EDITOR

#elif UNITY_IOS

			locale = _GetDeviceLocale();

#elif UNITY_ANDROID

			using (AndroidJavaClass jc = new AndroidJavaClass("java/util/Locale"))
			using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault"))
			{
				locale = jo.Call<string>("toString");
			}

#endif

			#endregion

			return new Locale(locale);
		}

		#endregion

		#region Static Functions
		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();

					instance.defaultLocale = new Locale(LanguageManagerSettings.DefaultLocale);

					instance.defaultMergeEnum = LanguageManagerSettings.DefaultMergeEnum;

					/// Always use device locale
					if (LanguageManagerSettings.AlwaysUseDeviceLocale)
					{
						CurrentLocale = new Locale(GetDeviceLocale());
					}

					/// Use saved locale
					else
					{
						CurrentLocale = SavedLocale;
					}


					foreach (TextAsset localeTextAsset in LanguageManagerSettings.IncludedLocaleTextAssets)
					{
						instance.LoadLanguage(localeTextAsset, instance.defaultMergeEnum);
					}
				}

				return instance;
			}
		}

		public bool Initialize()
		{
			if (!initialized)
			{
				initialized = true;
			}

			return initialized;
		}

		#region Static Properties

		/// <summary>
		/// Gets a value indicating whether an instance exists.
		/// </summary>
		/// <value>
		/// <c>true</c> if exists; otherwise, <c>false</c>.
		/// </value>
		public static bool Exists
		{
			get { return (instance != null); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is an initialized; otherwise, <c>false</c>.
		/// </value>
		public static bool Initialized
		{
			get { return (Exists && initialized); }
		}

		/// <summary>
		/// Determines if debug options are activated.
		/// </summary>
		public static bool DEBUG
		{
			get { return debug; }
			set
			{
				debug = value;

				Instance.LocalisationChanged();
			}
		}

		#endregion Static Properties

		#region Language Loading
		public void LoadLanguage(TextAsset textAsset, Language.MergeEnum mergeEnum)
		{
			LoadLanguage(textAsset.text, mergeEnum);
		}

		public void LoadLanguage(string text, Language.MergeEnum mergeEnum)
		{
			/// Parse the language text to a language class.
			Language language = Language.Parse(text);

			LoadLanguage(language, mergeEnum);
		}

		public void LoadLanguage(Language language, Language.MergeEnum mergeEnum)
		{
			/// Try to find the language.
			Language _language = languages.Find(value => value.Locale.Equals(language.Locale));

			/// If the locale was already loaded, merge the translations.
			if (_language != null)
			{
				_language.Merge(language, mergeEnum);
			}

			/// Add the language.
			else
			{
				languages.Add(language);
			}

			Instance.LocalisationChanged();
		}

		public void RemoveLanguage(string locale)
		{
			RemoveLanguage(new Locale(locale));
		}

		public void RemoveLanguage(Locale locale)
		{
			languages.RemoveAll(value => value.Locale.Equals(locale));

			Instance.LocalisationChanged();
		}

		public void RemoveAllLanguages()
		{
			languages.Clear();

			Instance.LocalisationChanged();
		}
		#endregion

		#region Language Utilities

		public string GetLocalisedString(string key, params Locale[] locales)
		{
			if (DEBUG)
				return key;

			List<Locale> _locales = new List<Locale>(locales);

			_locales.AddRange(Instance.localePriorityList);

			_locales.Add(CurrentLocale);

			_locales.Add(DefaultLocale);

			foreach (Locale locale in _locales)
			{
				Language _language = languages.Find(value => value.Locale.Equals(locale));

				if (_language == null)
					_language = languages.Find(value => value.Locale.Equals(new Locale(locale.Language)));

				if (_language != null)
				{
					if (_language.HasLocalisedString(key))
						return _language.GetLocalisedString(key);
				}
			}

			return key;
		}

		public bool HasLocalisedString(string key, Locale locale)
		{
			Language _language = languages.Find(value => value.Locale.Equals(locale));

			return (_language != null && _language.HasLocalisedString(key));
		}

		public int CountLocalisedString(string key, Locale locale)
		{
			Language _language = languages.Find(value => value.Locale.Equals(locale));

			return ((_language != null) ? _language.CountLocalisedString(key) : 0);
		}

		private void LocalisationChanged()
		{
			if (OnChangedLocalisation != null)
				OnChangedLocalisation();
		}

		#endregion Language Utilities

		#region Static Locale Properties
		public static Locale DefaultLocale { get { return Instance.defaultLocale; } }

		public static Locale CurrentLocale
		{
			get
			{
				return Instance.currentLocale;
			}

			set
			{
				Instance.currentLocale = value;

				PlayerPrefs.SetString(PREFS_SAVED_LOCALE, value.ToString());

				Instance.LocalisationChanged();
			}
		}

		public static Locale SavedLocale { get { return new Locale(PlayerPrefs.GetString(PREFS_SAVED_LOCALE, ((DefaultLocale == null) ? LanguageManagerSettings.DefaultLocale.ToString() : DefaultLocale.ToString()))); } }

		/// <summary>
		/// Gets or sets the locale fallback list.
		/// </summary>
		/// <value>
		/// The locale fallback list.
		/// </value>
		public static List<Locale> LocalePriorityList
		{
			get { return Instance.localePriorityList; }
			set
			{
				Instance.localePriorityList = value;

				Instance.LocalisationChanged();
			}
		}

		public static List<Locale> Locales
		{
			get
			{
				List<Locale> locales = new List<Locale>();

				foreach (Language language in Instance.languages)
				{
					locales.Add(language.Locale);
				}

				return locales;
			}
		}

		public static List<string> Keys
		{
			get
			{
				List<string> keys = new List<string>();

				foreach (Language language in Instance.languages)
				{
					foreach (LanguageKeyValue lkv in language.KeyValues)
					{
						if (!keys.Contains(lkv.Key))
						{
							keys.Add(lkv.Key);
						}
					}
				}

				return keys;
			}
		}

		public static Language.MergeEnum DefaultMergeEnum
		{
			get { return Instance.defaultMergeEnum; }
			set { Instance.defaultMergeEnum = value; }
		}


		#endregion

		#endregion Public Functions

		public static object Singleton { get; internal set; }
	}
}
