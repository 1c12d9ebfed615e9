/*
 * Partial placeholder store for VoiceXML, keyed by name, holding either single strings or string
 * arrays.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.VoIPModule.Common
{
    partial class VXmlPlaceholders
    {
        public Dictionary<string, string> StringDict { get; } = new Dictionary<string, string>();
        public Dictionary<string, string[]> StringArrayDict { get; } = new Dictionary<string, string[]>();
    }
}
