/*
 * Converts between a JSON object whose property names are parameter names and a list of typed
 * parameters, in both directions. FromJObject builds the list and ToJObject rebuilds the object,
 * keyed by each parameter's Name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.Manifest.Configuration
{
    public class ConfigurationMetaData
    {
        public List<ConfigurationParameter> Parameters { get; set; }

        public static ConfigurationMetaData FromJObject(JObject config)
        {
            if (config == null)
            {
                return null;
            }
            
            var parameters = new List<ConfigurationParameter>();

            // Each property value is deserialized as a parameter, and its key overrides Name, so
            // {"port": {...}} yields a parameter named port.
            foreach (var jToken in config)
            {
                var p_new = jToken.Value.ToObject<ConfigurationParameter>();
                p_new.Name = jToken.Key;
                parameters.Add(p_new);
            };

            return new ConfigurationMetaData
            {
                Parameters = parameters
            };
        }

        public JObject ToJObject()
        {
            var config = new JObject();

            foreach (var p in Parameters)
            {
                var pJObject = JObject.FromObject(p);
                // JObject.Add throws if two parameters share a Name.
                config.Add(p.Name, pJObject);
            }

            return config;
        }

        public override string ToString()
        {
            if (!(Parameters?.Any() ?? false))
            {
                return "empty";
            }

            return $"{Parameters.Count} parameters";
        }
    }
}
