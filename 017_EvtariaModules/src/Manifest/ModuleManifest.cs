/*
 * Describes a module as read from a JSON manifest file. FromJsonFile deserializes the file and
 * records its path, while the config section stays raw and is turned into ConfigurationMetaData on
 * demand. The extension methods in ModuleManifestExtensions use that metadata to fill XML
 * configuration and string tables.
 */
using System.IO;
using Evtaria.Common.Definitions;
using Evtaria.Modules.Manifest.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
 
namespace Evtaria.Modules.Manifest
{
    [JsonObject]
    public class ModuleManifest
    {
        [JsonProperty(PropertyName = "config")]
        public JObject _ConfigMetaData { get; set; }
        
        /// <summary>
        /// Returns a newly parsed object on each call, so changes to it are not written back to
        /// _ConfigMetaData.
        /// </summary>
        public ConfigurationMetaData GetConfigMetaData()
        {
            if (_ConfigMetaData == null)
            {
                return null;
            }

            return ConfigurationMetaData.FromJObject(_ConfigMetaData);
        }

        [JsonProperty(PropertyName = "data")]
        public ModuleDescriptionData Data { get; set; }
        
        [JsonProperty(PropertyName = "eventPattern")]
        public ConnectorModuleEventPattern EventPattern { get; set; }
        
        [JsonProperty(PropertyName = "messagePattern")]
        public ChannelModuleMessagePattern MessagePattern { get; set; }
        
        [JsonProperty(PropertyName = "licenseRequired")]
        public bool LicenseRequired { get; set; }
        
        [JsonProperty(PropertyName = "localizationDetails")]
        public ModuleLocalizationDetails[] LocalizationDetails { get; set; }
        
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "mediaTypes")]
        public string[] MediaTypes { get; set; }
        
        [JsonProperty(PropertyName = "icon")]
        public string Icon { get; set; }
        
        /// <summary>
        /// Although it has no JsonProperty attribute, this property still binds by its own name
        /// under Newtonsoft's default opt-out member serialization, and so does FilePath.
        /// </summary>
        public TimezoneFormats ConfigTimeZoneFormat { get; set; }
        
        public string FilePath { get; set; }

        public static ModuleManifest FromJsonFile(string path)
        {
            var manifest = JsonConvert.DeserializeObject<ModuleManifest>(File.ReadAllText(path));
            // Set after deserialization, so it replaces any FilePath value that came from the
            // file.
            manifest.FilePath = path;
            return manifest;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
