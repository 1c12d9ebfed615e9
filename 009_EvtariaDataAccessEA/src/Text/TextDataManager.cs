/*
 * Reads and writes localized text rows, keyed by key, language and type, through short-lived
 * MMEADataContext instances from BaseDataManager. Each public method opens its own context, while
 * the overloads that take a context only query or queue inserts, leaving SubmitChanges to the
 * caller so several inserts go out in one submit. Bulk loading either upserts
 * (InsertOrUpdateTexts) or only adds missing keys (InsertTexts), and GetTexts returns one
 * key-to-value dictionary per language. A texts version number is stored as a string under
 * "MMEA"/"TextsVersion" in KeyValueCollectionManager, and the thread culture picks German or
 * English.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.Database;
using System.Globalization;
using Evtaria.Models.Texts;

namespace Evtaria.DataAccess.EA.Text
{
    public class TextDataManager : BaseDataManager
    {
        public static void DeleteDuplicates()
        {
            using (MMEADataContext context = GetDataContext())
            {
                // Only the first row of each group sharing Key, Language and Type is removed, so a
                // group of three rows keeps two after one call.
                List<Database.Text> textDuplicates =
                    context.Texts.GroupBy(t => new { t.Key, t.Language, t.Type })
                           .Select(g => new { g = g, ct = g.Count() })
                           .Where(h => h.ct > 1).Select(h => h.g.First()).ToList();
                if (textDuplicates != null && textDuplicates.Count > 0)
                {
                    context.Texts.DeleteAllOnSubmit(textDuplicates);
                    context.SubmitChanges();
                }
            }
        }

        public static TextLanguages CurrentLanguage
        {
            get
            {
                // decide to award de-CH and de-AT with the German language but this might change if a
                // language mismatch is detected
                TextLanguages language = TextLanguages.English;
                // The test is a case-insensitive substring match on the culture name, so "de-AT"
                // and "de-DE" both yield German and every other culture yields English.
                if (Thread.CurrentThread.CurrentCulture.Name.IndexOf("de", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    language = TextLanguages.German;
                }
                return language;
            }
        }

        public static int GetCount(TextLanguages language, TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return context.Texts.Where(text => text.Language == (byte) language && text.Type == (byte) textType).Count();
            }
        }

        public static bool TextExists(String strKey, TextLanguages language, TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return TextExists(context, strKey, language, textType);
            }
        }

        /// <summary>
        /// Lets a caller that already holds a context, such as InsertTexts, check existence without
        /// opening another one.
        /// </summary>
        public static bool TextExists(MMEADataContext context, String strKey, TextLanguages language, TextTypes textType)
        {
            return context.Texts.Where(text => text.Key.Equals(strKey) && text.Language == (byte) language && text.Type == (byte) textType).Any();
        }

        public static float GetTextsVersion()
        {
            // The default of 1 survives only when no value is stored; a stored value that fails to
            // parse leaves 0, because TryParse writes 0 to its out argument on failure.
            float fVersion = 1;
            KeyValueCollection kVC = KeyValueCollectionManager.GetValue("MMEA", "TextsVersion");
            if (kVC != null && kVC.Value != null)
            {
                // AllowDecimalPoint with the invariant culture accepts "2.5" but rejects a leading
                // sign, thousands separators and surrounding spaces.
                float.TryParse(kVC.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out fVersion);
            }
            return fVersion;
        }

        public static void UpdateTextsVersion(float fVersion)
        {
            // "F1" stores one decimal, so 2 is written as "2.0", which GetTextsVersion reads back
            // as 2.
            string value = fVersion.ToString("F1", CultureInfo.InvariantCulture);
            KeyValueCollectionManager.UpdateValue("MMEA", "TextsVersion", null, value);
        }

        public static void InsertOrUpdateTexts(List<LanguageTexts> langTexts, TextTypes textType)
        {
            foreach (LanguageTexts langText in langTexts)
            {
                InsertOrUpdateTexts(langText.Texts, langText.Language, textType);
            }
        }

        public static void InsertOrUpdateTexts(Dictionary<string, string> dictTexts, TextLanguages language, TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                bool bSubmitChanges = false;
                // All texts of this language and type are loaded once, so each key is looked up in
                // memory instead of by a query per key.
                List<Database.Text> allTexts = context.Texts.Where(t => (t.Language == (byte) language) && (t.Type == (byte) textType)).Select(t => t).ToList();
                foreach (string strKey in dictTexts.Keys)
                {
                    string strValue = dictTexts[strKey];
                    // If duplicate rows share the key, only the first one found is updated.
                    Database.Text existingText = allTexts.FirstOrDefault(t => t.Key == strKey);
                    if (existingText == null)
                    {
                        InsertText(context, strKey, strValue, language, textType);
                        bSubmitChanges = true;
                    }
                    else
                    {
                        if (existingText.TextValue != strValue)
                        {
                            existingText.TextValue = strValue;
                            bSubmitChanges = true;
                        }
                    }
                }
                // Nothing is submitted when every key already exists with an equal value; keys
                // missing from the dictionary are never deleted.
                if (bSubmitChanges)
                {
                    context.SubmitChanges();
                }
            }
        }

        public static void InsertTexts(Dictionary<string, string> dictTexts, TextLanguages language, TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                foreach (string strKey in dictTexts.Keys)
                {
                    string strValue = dictTexts[strKey];
                    // Existing keys are left unchanged even when their value differs; use
                    // InsertOrUpdateTexts to overwrite.
                    if (!TextExists(context, strKey, language, textType))
                    {
                        InsertText(context, strKey, strValue, language, textType);
                    }
                }
                context.SubmitChanges();
            }
        }

        public static void InsertText(String strKey, String strText, TextLanguages language, TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                InsertText(context, strKey, strText, language, textType);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Only queues the row on the context, with Options 0; nothing is written until the caller
        /// calls SubmitChanges.
        /// </summary>
        public static void InsertText(MMEADataContext context, String strKey, String strText, TextLanguages language, TextTypes textType)
        {
            Database.Text text = new Database.Text();
            text.Key = strKey;
            text.Language = (byte) language;
            text.Type = (byte) textType;
            text.Options = (byte) 0;
            text.TextValue = strText;
            context.Texts.InsertOnSubmit(text);
        }

        public static List<LanguageTexts> GetTexts(TextTypes textType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                // The first ToList runs the grouping in the database so that ToDictionary runs in
                // memory; ToDictionary throws if one language holds the same key twice, and a
                // language number that fails to parse is passed English as the default.
                return context.Texts.Where(t => t.Type == (byte) textType).GroupBy(t => t.Language).ToList().Select(g =>
                    new LanguageTexts
                    {
                        Language = EnumHelper.ParseToEnum((int) g.Key, TextLanguages.English),
                        Texts = g.ToDictionary(t => t.Key, t => t.TextValue)
                    }).ToList();
            }
        }
    }
}
