/*
 * Pairs a text language with a dictionary of texts keyed by string for that language.
 */
using Evtaria.Common.Definitions;

using System.Collections.Generic;

namespace Evtaria.Models.Texts
{
    public class LanguageTexts
    {
        public TextLanguages Language { get; set; }

        public Dictionary<string, string> Texts { get; set; }
    }
}
