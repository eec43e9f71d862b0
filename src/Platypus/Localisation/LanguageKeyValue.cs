/*
 * Pairs a key with a list of alternative values, one of which Language picks at random. Append
 * adds to the live list that Values returns, while Replace swaps in a new list, so a list taken
 * from Values earlier stops tracking this entry after a Replace.
 */
using JalvaNor.Platypus.Util;
using System.Collections.Generic;

namespace JalvaNor.Platypus.Localisation
{

	/// <summary>
	/// A localisation key with one or more localised values.
	/// </summary>
	public class LanguageKeyValue
	{
		#region Properties

		private string key = string.Empty;

		public string Key { get { return key; } }

		private List<string> values = new List<string>();

		public List<string> Values { get { return values; } }

		#endregion Properties


		#region Constructor
		public LanguageKeyValue(string key, string value)
		{
			this.key = key;

			values.Add(value);
		}

		public LanguageKeyValue(string key, IEnumerable<string> values)
		{
			this.key = key;

			this.values.AddRange(values);
		}
		#endregion

		#region Public Functions
		public void Append(string value)
		{
			values.Add(value);
		}

		public void Append(IEnumerable<string> values)
		{
			this.values.AddRange(values);
		}

		public void Replace(string value)
		{
			values = new List<string>() { value };
		}

		public void Replace(IEnumerable<string> values)
		{
			this.values = new List<string>(values);
		}

		#endregion
	}
}
