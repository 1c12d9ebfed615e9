/*
 * Holds one language's variant of a module's descriptive data and configuration, bound to JSON. It
 * merges that configuration with the main one, so the localized texts carry the main definition's
 * types and flags.
 */
using System;
using System.Linq;
using Evtaria.Modules.Manifest.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
 
namespace Evtaria.Modules.Manifest
{
    [JsonObject]
    public class ModuleLocalizationDetails
    {
        [JsonProperty(PropertyName = "config")]
        public JObject _ConfigMetaData { get; set; }

        /// <summary>
        /// Parses the raw localized config again on each call. For each localized parameter whose
        /// Name matches a main parameter, it copies Type and Flags from the main one. Texts,
        /// defaults and values stay localized, and unmatched parameters keep their own settings. A
        /// null main config leaves the result as parsed.
        /// </summary>
        public ConfigurationMetaData GetConfigMetaData(ConfigurationMetaData configMain)
        {
            if (_ConfigMetaData == null)
            {
                return null;
            }

            var local = ConfigurationMetaData.FromJObject(_ConfigMetaData);
            
            if (configMain?.Parameters != null)
            {
                if (local?.Parameters != null)
                {
                    foreach (var pLocal in local.Parameters)
                    {
                        var pMain = configMain.Parameters.FirstOrDefault(p => p.Name == pLocal.Name);
                        if (pMain != null)
                        {
                            pLocal.Type = pMain.Type;
                            pLocal.Flags = pMain.Flags;
                        }
                    }
                }
            }
            
            return local;
        }

        [JsonProperty(PropertyName = "data")]
        public ModuleDescriptionData Data { get; set; }

        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        public override string ToString()
        {
            return Language;
        }
    }
}
