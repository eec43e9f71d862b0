using System;
using UnityEngine;

namespace JalvaNor.Platypus.Localisation
{
	/// <summary>
	/// Represents a locale with a language and country code.
	/// </summary>
	[Serializable]
	public class Locale : IComparable
	{
		[SerializeField]
		private string language = string.Empty;

		[SerializeField]
		private string country = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Locale"/> class.
		/// </summary>
		/// <param name="locale">The locale.</param>
		public Locale(Locale locale)
		{
			// A null source leaves both language and country empty.
			if (locale != null)
			{
				this.language = locale.Language;

				this.country = locale.Country;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Locale"/> class.
		/// </summary>
		/// <param name="locale">The locale.</param>
		public Locale(string locale)
		{
			if (!string.IsNullOrEmpty(locale))
			{
				// "en_GB" gives language "en" and country "GB"; "en" leaves country empty;
				// anything after a second underscore is dropped.
				string[] split = locale.Split('_');

				if (split.Length >= 1)
					this.language = split[0];

				if (split.Length >= 2)
					this.country = split[1];
			}
			else
			{
				// Empty input is logged but still yields a locale with empty parts.
				Debug.LogError("Trying to create a new locale with an empty string");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Locale"/> class.
		/// </summary>
		/// <param name="language">The language.</param>
		/// <param name="country">The country.</param>
		public Locale(string language, string country)
		{
			this.language = language;

			this.country = country;
		}

		#region Properties

		public string Language { get { return language; } }

		public string Country { get { return country; } }

		#endregion Properties

		#region Overrides

		public override string ToString()
		{
			// A country without a language is not printed, so such a locale prints the same as an
			// empty one.
			if (!string.IsNullOrEmpty(language) && !string.IsNullOrEmpty(country))
			{
				return language + "_" + country;
			}
			else if (!string.IsNullOrEmpty(language))
			{
				return language;
			}

			return string.Empty;
		}
		#endregion

		#region IComparable

		public int CompareTo(object obj)
		{
			Locale locale = (obj as Locale);

			// Null or non-Locale objects sort before this one.
			if (locale == null)
				return 1;

			int compareLanguage = this.Language.CompareTo(locale.Language);

			if (compareLanguage != 0)
				return compareLanguage;

			return this.Country.CompareTo(locale.country);
		}
		#endregion

		#region operator overrides
		public override bool Equals(object obj)
		{
			// Equality compares the printed form, so case matters: "en_GB" and "en_gb" are
			// different locales.
			return (this.GetType() == obj.GetType() && this.ToString().Equals(((Locale)obj).ToString()));
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return this.language.GetHashCode() ^ this.country.GetHashCode();
			}
		}

		#endregion
	}
}
