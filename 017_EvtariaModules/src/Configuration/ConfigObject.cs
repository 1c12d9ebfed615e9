/*
 * Holds ids and a named parameter list that ToJObject flattens into one JSON object keyed by
 * parameter name.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.Configuration
{
    [Serializable]
    public class ConfigObject
    {
        public Nullable<int> MemberId { get; set; }
        public string ServiceId { get; set; }
        public List<ConfigParam> Parameters {get; set;}
        

        public ConfigObject()
        {
            // An empty list lets ToJObject on a fresh object return {}.
            this.Parameters = new List<ConfigParam>();
        }

        public JObject ToJObject()
        {
            JObject json = new JObject();

            foreach (ConfigParam param in this.Parameters)
            {
                // Array types become a JArray and others a JValue; JObject.Add throws on a
                // repeated name.
                if (param.Type.IsArray)
                    json.Add(param.Name, new JArray(param.Value));
                else
                    json.Add(param.Name, new JValue(param.Value));
            }

            return json;
        }
    }
}
