/*
 * Four comparers that order localisation text assets for SortIncludedLocaleTextAssets: by display
 * name, by number of keys, by locale or by version. Each Compare parses both assets' JSON again on
 * every call, reads one field, falls back to a fixed value when the field is missing, and negates
 * the result for descending order.
 */
using JalvaNor.Platypus.Util;
using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Platypus.Localisation
{
	using Boolean = System.Boolean;
	using Int32 = System.Int32;
	using Object = UnityEngine.Object;
	using String = System.String;
	using Version = System.Version;

	public class LocaleTextAssetAlphabeticalSort : IComparer<TextAsset>
	{
		private Boolean _ascending = true;

		/// <summary>
		/// The parameterless constructor keeps ascending order.
		/// </summary>
		public LocaleTextAssetAlphabeticalSort() { }

		public LocaleTextAssetAlphabeticalSort(Boolean ascending)
		{
			_ascending = ascending;
		}

		public Int32 Compare(TextAsset x, TextAsset y)
		{
			JSONObject X = new JSONObject(x.text, maxDepth: -2);

			JSONObject Y = new JSONObject(y.text, maxDepth: -2);

			// The metadata "editor_display_name" wins over the asset name; string.CompareTo
			// compares by the current culture.
			String _x = (X.HasField("metadata") && X.GetField("metadata").HasField("editor_display_name")) ? X.GetField("metadata").GetField("editor_display_name").str : x.name;

			String _y = (Y.HasField("metadata") && Y.GetField("metadata").HasField("editor_display_name")) ? Y.GetField("metadata").GetField("editor_display_name").str : y.name;

			return ((!_ascending) ? _x.CompareTo(_y) * -1 : _x.CompareTo(_y));
		}
	}

	public class LocaleTextAssetKeyCountSort : IComparer<TextAsset>
	{
		private Boolean _ascending = true;

		public LocaleTextAssetKeyCountSort() { }

		public LocaleTextAssetKeyCountSort(Boolean ascending)
		{
			_ascending = ascending;
		}

		public Int32 Compare(TextAsset x, TextAsset y)
		{
			JSONObject X = new JSONObject(x.text, maxDepth: -2);

			JSONObject Y = new JSONObject(y.text, maxDepth: -2);

			// Counts the top-level keys of "localisation", not their values, so a key with three
			// alternatives counts once; a file without the field counts as 0.
			Int32 _x = (X.HasField("localisation")) ? X.GetField("localisation").keys.Count : 0;

			Int32 _y = (Y.HasField("localisation")) ? Y.GetField("localisation").keys.Count : 0;

			return ((!_ascending) ? _x.CompareTo(_y) * -1 : _x.CompareTo(_y));
		}
	}

	public class LocaleTextAssetLanguageSort : IComparer<TextAsset>
	{
		private Boolean _ascending = true;

		public LocaleTextAssetLanguageSort() { }

		public LocaleTextAssetLanguageSort(Boolean ascending)
		{
			_ascending = ascending;
		}

		public Int32 Compare(TextAsset x, TextAsset y)
		{
			JSONObject X = new JSONObject(x.text, maxDepth: -2);

			JSONObject Y = new JSONObject(y.text, maxDepth: -2);

			// A "locale" field holding an empty string makes the Locale constructor log an error
			// and leaves both parts empty.
			Locale _x = (X.HasField("locale")) ? new Locale(X.GetField("locale").str) : new Locale(string.Empty, string.Empty);

			Locale _y = (Y.HasField("locale")) ? new Locale(Y.GetField("locale").str) : new Locale(string.Empty, string.Empty);

			// Orders by language, then by country, through Locale.CompareTo. A file without a locale
			// counts as an empty one, so it comes first when ascending.
			return ((!_ascending) ? _x.CompareTo(_y) * -1 : _x.CompareTo(_y));
		}
	}

	public class LocaleTextAssetVersionSort : IComparer<TextAsset>
	{
		private Boolean _ascending = true;

		public LocaleTextAssetVersionSort() { }

		public LocaleTextAssetVersionSort(Boolean ascending)
		{
			_ascending = ascending;
		}

		public Int32 Compare(TextAsset x, TextAsset y)
		{
			JSONObject X = new JSONObject(x.text, maxDepth: -2);

			JSONObject Y = new JSONObject(y.text, maxDepth: -2);

			// System.Version compares numerically, so "1.10" sorts after "1.9"; a missing field
			// counts as 0.0, and a string such as "1" with no minor part makes the constructor
			// throw.
			Version _x = (X.HasField("version")) ? new Version(X.GetField("version").str) : new Version(0, 0);

			Version _y = (Y.HasField("version")) ? new Version(Y.GetField("version").str) : new Version(0, 0);

			return ((!_ascending) ? _x.CompareTo(_y) * -1 : _x.CompareTo(_y));
		}
	}
}
