/*
 * Extends ResourceManager with strings added at run time per culture, which take precedence over
 * the embedded resources. AddStrings merges entries into one table per culture name. GetString
 * picks a table by culture name in three steps and falls back to the base lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Evtaria.Modules.Manifest.Configuration
{
	public class ResourceManagerEx : ResourceManager
	{
		#region Fields

		/// <summary>
		/// StringDictionary keys are case-insensitive, so string names match ignoring case.
		/// </summary>
		readonly Dictionary<string, StringDictionary> _CultureStrings = new Dictionary<string, StringDictionary>();

		#endregion

		#region Constructors

		public ResourceManagerEx(Type resourceSource)
			: base(resourceSource)
		{
		}

		#endregion

		#region Methods

		public void AddStrings(string cultureName, IDictionary<string, string> strings)
		{
			// Blank culture names are stored under the invariant culture's name.
			if (string.IsNullOrWhiteSpace(cultureName))
				cultureName = CultureInfo.InvariantCulture.Name;

			StringDictionary cultureStrings;
			if (!_CultureStrings.TryGetValue(cultureName, out cultureStrings))
			{
				cultureStrings = new StringDictionary();
				_CultureStrings[cultureName] = cultureStrings;
			}

			// A repeated key overwrites the earlier value.
			foreach (var str in strings)
				cultureStrings[str.Key] = str.Value;
		}

		public override string GetString(string name, CultureInfo culture)
		{
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var cultureName = culture.Name;

			// find exact matches (.NET format): e.g. de-DE
			var key = _CultureStrings.Keys.FirstOrDefault(k => k.Equals(cultureName, StringComparison.OrdinalIgnoreCase));

			// find exact matches (module format that only uses language codes): e.g. "de"
			if (key == null && cultureName.Contains("-"))
			{
				// Cuts "de-AT" to "de", so the partial step below can then match a "de-DE" table.
				cultureName = cultureName.Split('-').First();
				key = _CultureStrings.Keys.FirstOrDefault(k => k.Equals(cultureName, StringComparison.OrdinalIgnoreCase));
			}

			// find partial matches: e.g. "de" -> "de-DE"
			if (key == null)
				key = _CultureStrings.Keys.FirstOrDefault(k => k.StartsWith(cultureName + "-", StringComparison.OrdinalIgnoreCase));

			// Only the first matching table is used: if it lacks the name, the base manager
			// answers. Among several partial matches, Dictionary key order decides.
			if (key != null)
			{
				var cultureStrings = _CultureStrings[key];
				if (cultureStrings.ContainsKey(name))
					return cultureStrings[name];
			}

			return base.GetString(name, culture);
		}

		#endregion
	}
}
