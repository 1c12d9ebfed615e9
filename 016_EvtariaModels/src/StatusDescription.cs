/*
 * Holds a localized title and text per culture code. List extensions fill such lists from a
 * resource manager or from plain text, and read back the entry for a culture. The lookup falls
 * back to the first entry when no culture code matches. Resource strings fall back to en-US when
 * the requested culture has none.
 */
using System;

using System.Collections.Generic;
using System.Resources;
using System.Globalization;

using System.Threading;
using System.Linq;
using System.Runtime.Serialization;

namespace Evtaria.Models
{
	[Serializable]
	[DataContract]
	public class StatusDescription
	{
        public static CultureInfo CULTURE_DEFAULT = CultureInfo.GetCultureInfo("en-US");
        public static CultureInfo CULTURE_DE_DE = CultureInfo.GetCultureInfo("de-DE");

        /// <summary>
        /// Static initializers run in textual order, so both cultures exist when this array is
        /// built. Its order makes en-US the first entry that AddAll appends.
        /// </summary>
        public static readonly CultureInfo[] CULTURES = new[] { CULTURE_DEFAULT, CULTURE_DE_DE };

		[DataMember]
        public string CultureCode { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public string Title { get; set; }
    }

    public static class StatusDescriptionExtensions
    {
        public static void AddAll(this List<StatusDescription> descriptions, ResourceManager resourceManager, string keyText, string keyTitle = null)
        {
            foreach (var culture in StatusDescription.CULTURES)
            {
                descriptions.Add(resourceManager, culture, keyText, keyTitle);
            }
        }

        public static void Add(this List<StatusDescription> descriptions, string text, string title = null)
        {
            descriptions.Add(StatusDescription.CULTURE_DEFAULT, text, title);
        }

        public static void Add(this List<StatusDescription> descriptions, ResourceManager resourceManager, CultureInfo culture, string keyText, string keyTitle = null)
        {
            descriptions.Add(culture, GetString(resourceManager, keyText, culture), GetString(resourceManager, keyTitle, culture));
        }

        public static void Add(this List<StatusDescription> descriptions, CultureInfo culture, string text, string title = null)
        {
            // CultureCode stores the culture name, such as de-DE, which GetDescription later
            // compares.
            descriptions.Add(new StatusDescription { CultureCode = culture.Name, Description = text, Title = title});
        }

        public static string GetTitle(this List<StatusDescription> descriptions)
        {
            return descriptions.GetTitle(Thread.CurrentThread.CurrentCulture.Name);
        }

        public static string GetTitle(this List<StatusDescription> descriptions, string cultureName)
        {
            return descriptions.GetDescription(cultureName)?.Title;
        }

        public static string GetText(this List<StatusDescription> descriptions)
        {
            return descriptions.GetText(Thread.CurrentThread.CurrentCulture.Name);
        }

        public static string GetText(this List<StatusDescription> descriptions, string cultureName)
        {
            return descriptions.GetDescription(cultureName)?.Description;
        }

        /// <summary>
        /// Matches CultureCode exactly and case-sensitively. With no match the first entry is
        /// returned, so with entries en-US and de-DE, a lookup for de-AT gets the en-US entry. A
        /// null or empty list gives null.
        /// </summary>
        public static StatusDescription GetDescription(this List<StatusDescription> descriptions, string cultureName)
        {
            if (descriptions == null || !descriptions.Any())
                return null;

            descriptions.FirstOrDefault(d => d.CultureCode.Equals(cultureName));

            foreach (var d in descriptions)
            {
                if (d.CultureCode.Equals(cultureName))
                    return d;
            }

            return descriptions.First();
        }

        /// <summary>
        /// A null or empty key is returned unchanged, so a missing title key yields a null title. A
        /// string missing or empty for the requested culture is looked up again in en-US. If that
        /// also fails, the result stays null or empty.
        /// </summary>
        public static string GetString(ResourceManager resourceManager, string strKey, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(strKey))
                return strKey;

            var strResult = resourceManager.GetString(strKey, culture);
            if (string.IsNullOrEmpty(strResult) && !StatusDescription.CULTURE_DEFAULT.Equals(culture))
                strResult = resourceManager.GetString(strKey, StatusDescription.CULTURE_DEFAULT);

            return strResult;
        }
    }
}
