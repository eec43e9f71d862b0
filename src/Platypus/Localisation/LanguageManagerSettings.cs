/*
 * Keeps the localisation settings in one ScriptableObject, loaded on first use from a Resources
 * asset named by settingsAssetName or, if none exists, created in memory with default values.
 * Every static property goes through Instance, so the first read triggers the load and the removal
 * of null text asset entries. LanguageManager.Instance reads the default locale, the merge rule,
 * the device-locale flag and the text asset list from here once, when it is itself created, so
 * later changes here don't reach a manager that already exists.
 */
using JalvaNor.Platypus.Navigation;
using JalvaNor.Platypus.Util;
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// This class represents all settings for the LanguageManager.
	/// </summary>
	public class LanguageManagerSettings : ScriptableObject
	{
		#region Editor

		#region Settings Path and Assets
		private const string settingsAssetName = "LanguageManagerSettings";

		private const string settingsPath = "TelteLio/Localisation/Resources";

		private const string settingsAssetExtension = ".asset";
		#endregion
		#endregion

		/// <summary>
		/// The instance of the LanguageManagerSettings.
		/// </summary>
		private static LanguageManagerSettings instance = null;

		[SerializeField]
		[HideInInspector]
		private string defaultLocale = string.Empty;

		[SerializeField]
		[HideInInspector]
		private bool alwaysUseDeviceLocale = false;

		/// <summary>
		/// With the NONE default, Language.Merge logs an error for each shared key when a second
		/// file of the same locale is loaded.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		private Language.MergeEnum defaultMergeEnum = Language.MergeEnum.NONE;

		[SerializeField]
		[HideInInspector]
		private List<TextAsset> includedLocaleTextAssets = new List<TextAsset>();

		/// <summary>
		/// Gets the settings instance, loading it from resources or creating it.
		/// </summary>
		private static LanguageManagerSettings Instance
		{
			get
			{
				if (instance == null)
				{
					// Resources.Load takes the name without folder or extension and searches every
					// Resources folder.
					instance = Resources.Load<LanguageManagerSettings>(settingsAssetName);

					if (instance == null)
					{
						instance = CreateInstance<LanguageManagerSettings>();
					}

					instance.Initialize();
				}

				return instance;
			}
		}

		#region Init/Add/Remove Functions
		private void Initialize()
		{
			// Unity's == treats destroyed or missing assets as null, so entries for deleted text
			// assets are dropped here.
			includedLocaleTextAssets.RemoveAll(value => value == null);

			DirtyEditor();
		}

		/// <summary>
		/// Adds the preload language text asset.
		/// </summary>
		/// <param name="textAsset">The text asset.</param>
		public static void AddTextAsset(TextAsset textAsset)
		{
			/// Check if already added
			if (!Instance.includedLocaleTextAssets.Contains(textAsset))
			{
				Instance.includedLocaleTextAssets.Add(textAsset);
			}
			else
			{
				Debug.LogWarning("TextAsset was already added before.");
			}
		}

		/// <summary>
		/// Removes the preload language text asset.
		/// </summary>
		/// <param name="textAsset">The text asset.</param>
		public static void RemoveTextAsset(TextAsset textAsset)
		{
			// Removing an asset that is not in the list does nothing.
			Instance.includedLocaleTextAssets.Remove(textAsset);
		}
		#endregion

		#region Sorting
		public enum LocaleTextAssetSortOption { Alphabetical, KeyCount, Language, Version }

		public void SortIncludedLocaleTextAssets(LocaleTextAssetSortOption sortOption, bool ascending)
		{
			if (sortOption == LocaleTextAssetSortOption.Alphabetical)
				includedLocaleTextAssets.Sort(new LocaleTextAssetAlphabeticalSort(ascending));
			else if (sortOption == LocaleTextAssetSortOption.KeyCount)
				includedLocaleTextAssets.Sort(new LocaleTextAssetKeyCountSort(ascending));
			else if (sortOption == LocaleTextAssetSortOption.Language)
				includedLocaleTextAssets.Sort(new LocaleTextAssetLanguageSort(ascending));
			else if (sortOption == LocaleTextAssetSortOption.Version)
				includedLocaleTextAssets.Sort(new LocaleTextAssetVersionSort(ascending));
			else
				Debug.LogError("SortOption [" + sortOption + "] not defined.");
		}
		#endregion

		#region Properties
		public static bool AlwaysUseDeviceLocale
		{
			get { return Instance.alwaysUseDeviceLocale; }
			set
			{
				Instance.alwaysUseDeviceLocale = value;

				DirtyEditor();
			}
		}

		public static string DefaultLocale
		{
			get { return Instance.defaultLocale; }
			set
			{
				Instance.defaultLocale = value;

				DirtyEditor();
			}
		}

		public static Language.MergeEnum DefaultMergeEnum
		{
			get { return Instance.defaultMergeEnum; }
			set
			{
				Instance.defaultMergeEnum = value;

				DirtyEditor();
			}
		}

		/// <summary>
		/// The live list is returned. LanguageManager loads the files in this order, so with
		/// Override the last file of a locale wins and with Keep the first does.
		/// </summary>
		public static List<TextAsset> IncludedLocaleTextAssets { get { return Instance.includedLocaleTextAssets; } }

		#endregion Properties

		#region Utilities
		private static void DirtyEditor()
		{
		}

		#endregion Utilities
	}
}
