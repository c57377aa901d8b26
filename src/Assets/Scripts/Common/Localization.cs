/*
 * Replaces %key% markers in text with entries from the Localization JSON resource, which is loaded
 * into a dictionary on first use.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;

namespace Assets.Scripts.Common
{
	public static class Localization
	{
		#region Static Fields

		/// <summary>
		/// Keys contain no percent signs or whitespace, so "% a %" is not a marker.
		/// </summary>
		private static readonly Regex Key = new Regex(@"%(?<key>[^%\s]+)%");

		private static Dictionary<string, string> _dictionary;

		#endregion

		#region Properties

		private static Dictionary<string, string> Dictionary
		{
			get
			{
				if (_dictionary == null)
				{
					var json = (JSONClass) JSON.Parse(Resources.Load<TextAsset>("Localization").text);

					_dictionary = new Dictionary<string, string>();

					foreach (var key in json.Keys)
					{
						_dictionary.Add(key, json[key]);
					}
				}

				return _dictionary;
			}
		}

		#endregion

		#region Public Methods and Operators

		public static string Get(string text)
		{
			// Unknown keys are left as written, percent signs included, and null text returns
			// null.
			return text == null ? null : Key.Replace(text, i => Dictionary.ContainsKey(i.Groups["key"].Value) ? Dictionary[i.Groups["key"].Value] : i.Value);
		}

		public static bool Exists(string text)
		{
			// Accepts a key with or without surrounding percent signs.
			return Dictionary.ContainsKey(text.Trim('%'));
		}

		#endregion
	}
}
