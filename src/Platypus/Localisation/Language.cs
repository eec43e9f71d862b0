/*
 * Holds one locale's translations as a list of keys with one or more values each, built by Parse
 * from JSON text with a "locale" string and a "localisation" object. GetLocalisedString looks a
 * key up, picks one of its values at random and turns escape pairs into real characters; a missing
 * key comes back unchanged. Merge folds another Language of the same locale into this one under a
 * MergeEnum rule, which is how repeated loads of one locale combine.
 */
using JalvaNor.Platypus.Util;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// Represents a single language.
	/// </summary>
	public class Language
	{
		/// <summary>
		/// NONE is not handled by Merge's switch: it logs an error for every key both languages
		/// share, though new keys are still added.
		/// </summary>
		public enum MergeEnum { NONE = -1, Keep = 0, Override = 1, Merge = 2, Clear = 3 }


		private Locale locale = null;

		#region Properties
		public Locale Locale { get { return locale; } }
		#endregion

		#region Additional Data
		private List<LanguageKeyValue> keyValues = new List<LanguageKeyValue>();

		public List<LanguageKeyValue> KeyValues { get { return keyValues; } }
		#endregion


		#region Constructor
		public Language(Locale locale)
		{
			this.locale = locale;
		}
		#endregion

		#region Public Functions
		public bool HasLocalisedString(string key)
		{
			return (CountLocalisedString(key) > 0);
		}

		public int CountLocalisedString(string key)
		{
			// Only the first entry whose key matches (ordinal, case-sensitive) is counted.
			LanguageKeyValue lkv = keyValues.Find(value => value.Key.Equals(key));

			return ((lkv != null) ? lkv.Values.Count : 0);
		}

		public string GetLocalisedString(string key, params string[] args)
		{
			string localised_string = key;

			LanguageKeyValue lkv = keyValues.Find(value => value.Key.Equals(key));

			if (lkv != null && lkv.Values.Count > 0)
			{
				List<string> values = lkv.Values;

				// Random.Range with ints excludes the upper bound, so with three values the index
				// is 0, 1 or 2.
				localised_string = values[Random.Range(0, values.Count)];
			}

			return ReplaceSpecialCharacters(localised_string);
		}
		#endregion

		#region Utility Functions
		private string ReplaceSpecialCharacters(string s)
		{
			// Example: stored text with a backslash followed by n becomes a newline, and a doubled
			// backslash becomes one backslash.
			Dictionary<string, string> specials = new Dictionary<string, string>()
			{
				{ @"\\", @"\" },
				{ @"\b", "\b" },
				{ @"\f", "\f" },
				{ @"\n", "\n" },
				{ @"\r", "\r" },
				{ @"\t", "\t" },
				{ @"\v", "\v" },
				{ @"\'", "'" },
				{ "\\\"", "\"" }
			};

			// One pass, so the backslash an escaped pair gives is not read again as the start of a pair.
			return Regex.Replace(s, @"\\[\\bfnrtv'""]", m => specials[m.Value]);
		}

		public bool Merge(Language language, MergeEnum mergeEnum = MergeEnum.Override)
		{
			// Locales match when their ToString forms match, so "en" and "en_us" are different.
			if (locale.Equals(language.Locale))
			{
				/// Clearing
				if (mergeEnum == MergeEnum.Clear)
				{
					keyValues.Clear();
				}

				// Example with existing "hi": ["Hello"] and incoming ["Hey"]: Override gives
				// ["Hey"], Merge gives ["Hello", "Hey"], Keep gives ["Hello"]; after Clear the key
				// is gone, so the incoming entry is added.
				foreach (LanguageKeyValue lkv in language.KeyValues)
				{
					LanguageKeyValue _lkv = keyValues.Find(value => value.Key.Equals(lkv.Key));

					if (_lkv != null)
					{
						switch (mergeEnum)
						{
							/// Overriding
							case MergeEnum.Override:

								_lkv.Replace(lkv.Values);

								break;


							/// Merging
							case MergeEnum.Merge:

								_lkv.Append(lkv.Values);

								break;

							/// Keeping
							case MergeEnum.Keep:

								break;

							/// Clearing
							case MergeEnum.Clear:
								break;

							default:
								Debug.LogError("Invalid merge enum chosen, please change it in the language manager settings.");

								break;
						}

					}
					else
					{
						// The incoming entry object itself is added, so both languages share it
						// and later changes through one show in the other.
						keyValues.Add(lkv);
					}
				}

				return true;
			}
			else
			{
				Debug.LogError("Trying to merge '" + language.Locale + "' to '" + locale + "'.");
			}

			return false;
		}
		#endregion

		#region Static Functions
		public static Language Parse(TextAsset textAsset)
		{
			return Parse(textAsset.text);
		}

		public static Language Parse(string text)
		{
			JSONObject JSON = new JSONObject(text, maxDepth: -2);

			// The locale is lowercased, so a file with "en_US" is stored as "en_us".
			Locale locale = new Locale(JSON.GetField("locale").str.ToLower());

			Language language = new Language(locale);

			foreach (string key in JSON.GetField("localisation").keys)
			{
				if (JSON.GetField("localisation").GetField(key).IsArray)
				{
					List<string> values = new List<string>();

					foreach (JSONObject j in JSON.GetField("localisation").GetField(key).list)
					{
						values.Add(j.str);
					}

					language.KeyValues.Add(new LanguageKeyValue(key, values));
				}
				else
				{
					language.KeyValues.Add(new LanguageKeyValue(key, JSON.GetField("localisation").GetField(key).str));
				}
			}

			return language;
		}
		#endregion
	}
}
