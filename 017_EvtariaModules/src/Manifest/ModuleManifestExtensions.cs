/*
 * Turns a module manifest's configuration metadata into two outputs: parameter entries in an XML
 * configuration message, and per-language resource strings layered over a compiled string table.
 * Both paths read the parameters through GetConfigMetaData and describe them with the smaller
 * helpers here. The helpers map a parameter's type and flags to an XML type name, a web display
 * format, a CLR type and an XML default value. The localized path first merges each language's
 * parameters with the main ones, so the helpers see the main Type and Flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Evtaria.Common.Definitions;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Xml;

namespace Evtaria.Modules.Manifest
{
    public static class ModuleManifestExtensions
    {
        /// <summary>
        /// Writes the manifest's group, display name and short description. It then writes one list
        /// parameter per config parameter under the manifest's group and the Services section, plus
        /// a value list when the parameter has values. A null manifest does nothing, but Data must
        /// be non-null because its fields are read without checks.
        /// </summary>
        public static void FillXmlConfig(this ModuleManifest manifest, CXMLMessage xmlConfig)
        {
            if (manifest == null)
            {
                return;
            }
            
            xmlConfig.SetNodeValue("mm_message/mm_config/@group", manifest.Name);
            xmlConfig.SetNodeValue("mm_message/mm_config/display", manifest.Data.Name);
            xmlConfig.SetNodeValue("mm_message/mm_config/description", manifest.Data.ShortDescription);
            
            var configMetaData = manifest.GetConfigMetaData();

            if (configMetaData != null)
            {
                foreach (var p in configMetaData.Parameters)
                {
                    xmlConfig.PutConfigListParam(
                        manifest.Name, 
                        "Services",
                        p.Name,
                        p.DisplayName,
                        p.Description, 
                        p.GetXmlConfigType(),
                        (int)p.GetWebShowFormat(),
                        p.GetXmlDefaultValue());

                    // Values become a plain list when no entry has a distinct label, e.g. value A
                    // named A and value B with no name. Otherwise they become a map from value to
                    // label, and two entries with the same Value make ToDictionary throw.
                    if (p.Values?.Any() ?? false)
                    {
                        if (p.Values.All(v => string.IsNullOrEmpty(v.Name) || v.Name == v.Value))
                        {
                            var values = p.Values.Select(v => v.Value);
                            xmlConfig.PutConfigListParamValues(manifest.Name, "Services", p.Name, values);
                        }
                        else
                        {
                            var values = p.Values.ToDictionary(v => v.Value, v => v.Name);
                            xmlConfig.PutConfigListParamValues(manifest.Name, "Services", p.Name, values);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// add dynamic strings based on config and default strings defined in language file
        /// </summary>
        /// <returns>resource manager based on default strings plus strings from manifest / config </returns>
        public static ResourceManager ExtendStringTableByConfig(this ModuleManifest manifest, Type stringTableType)
        {
            // With no localization details there is nothing to add, so a plain ResourceManager
            // over the compiled table is returned.
            if (manifest?.LocalizationDetails == null)
            {
                return new ResourceManager(stringTableType);
            }
            
            var resManager = new ResourceManagerEx(stringTableType);
            
            // Parsed once here and passed to each language's GetConfigMetaData, so localized
            // parameters take the main Type and Flags.
            var configMetaData = manifest.GetConfigMetaData();
            
            foreach (var locDetail in manifest.LocalizationDetails)
            {
                // A fresh dictionary per language. Add is safe for the MODULE_ keys because each
                // one is added to it at most once.
                var moduleStrings = new Dictionary<string, string>();
                if (!string.IsNullOrWhiteSpace(locDetail.Data?.Name))
                {
                    moduleStrings.Add("MODULE_DISPLAY", locDetail.Data.Name);
                }
                if (!string.IsNullOrWhiteSpace(locDetail.Data?.ShortDescription))
                {
                    moduleStrings.Add("MODULE_DESCRIPTION", locDetail.Data.ShortDescription);
                }
                if (!string.IsNullOrWhiteSpace(locDetail.Data?.Description))
                {
                    moduleStrings.Add("MODULE_DESCRIPTION_LONG", locDetail.Data.Description);
                }
                // Tags are comma-joined, so ["mail","sms"] becomes "mail,sms".
                if (locDetail.Data?.Tags?.Any() == true)
                {
                    moduleStrings.Add("MODULE_TAGS", string.Join(",", locDetail.Data.Tags));
                }

                var configPerLang = locDetail.GetConfigMetaData(configMetaData);
                if (configPerLang != null)
                {
                    foreach (var p in configPerLang.Parameters)
                    {
                        if (!string.IsNullOrWhiteSpace(p.DisplayName))
                        {
                            // Parameter keys follow PARAM_<name>_<suffix>, e.g.
                            // PARAM_port_DISPLAY. Indexer assignment replaces any earlier entry
                            // with the same key.
                            moduleStrings["PARAM_" + p.Name + "_DISPLAY"] = p.DisplayName;
                        }

                        if (!string.IsNullOrWhiteSpace(p.Description))
                        {
                            moduleStrings["PARAM_" + p.Name + "_DESCRIPTION"] = p.Description;
                        }

                        // The stored default goes through GetXmlDefaultValue, so a Checkbox
                        // default of "True" is stored as "1". That conversion depends on the Type
                        // copied from the main config.
                        if (!string.IsNullOrWhiteSpace(p.DefaultValue))
                        {
                            moduleStrings["PARAM_" + p.Name + "_DEFAULT"] = p.GetXmlDefaultValue();
                        }
                        
                        if (p.Values?.Any() ?? false)
                        {
                            // Values are semicolon-joined: "A;B" when the labels add nothing,
                            // otherwise value and label pairs such as "1 - One;2 - Two".
                            if (p.Values.All(v => string.IsNullOrEmpty(v.Name) || v.Name == v.Value))
                            {
                                var values = p.Values.Select(v => v.Value);
                                moduleStrings["PARAM_" + p.Name + "_VALUES"] = string.Join(";", values);
                            }
                            else
                            {
                                var values = p.Values.Select(v => v.Value + " - " + v.Name);
                                moduleStrings["PARAM_" + p.Name + "_VALUES"] = string.Join(";", values);

                            }
                        }
                    }
                }
                // Each language's strings are handed to the extended manager under that entry's
                // Language, even when the dictionary is empty.
                resManager.AddStrings(locDetail.Language, moduleStrings);
            }

            return resManager;
        }

        /// <summary>
        /// Hidden wins over every other flag and type. Otherwise Normal is combined with one bit
        /// per set flag, and the Password type adds its own bit. Example: Required and Readonly on
        /// a Password parameter give Normal | Mandatory | ReadOnly | Password.
        /// </summary>
        public static WebShowFormats GetWebShowFormat(this ConfigurationParameter param)
        {
            var f = param.Flags;
            var t = param.Type;
            
            if (f.HasFlag(ConfigurationParameterFlags.Hidden))
            {
                // hidden = unvisible at web ui
                return WebShowFormats.Unvisible;
            }

            var result = WebShowFormats.Normal;

            if (f.HasFlag(ConfigurationParameterFlags.Required))
            {
                result |= WebShowFormats.Mandatory;
            }

            if (f.HasFlag(ConfigurationParameterFlags.Readonly))
            {
                result |= WebShowFormats.ReadOnly;
            }

            if (f.HasFlag(ConfigurationParameterFlags.AllowOtherValue))
            {
                result |= WebShowFormats.AllowOtherValue;
            }

            if (t == ConfigurationParameterTypes.Password)
            {
                result |= WebShowFormats.Password;
            }

            return result;
        }

        /// <summary>
        /// Maps a parameter type to the type name used in the XML configuration. Textfield,
        /// Password and unknown types fall back to STRING.
        /// </summary>
        public static string GetXmlConfigType(this ConfigurationParameter param)
        {
            switch (param.Type)
            {
                case ConfigurationParameterTypes.Integer:
                    return "INTEGER";
		     
                case ConfigurationParameterTypes.Double:
                    return "DOUBLE";
		     
                case ConfigurationParameterTypes.Checkbox:
                    return "BOOLEAN";
		     
                case ConfigurationParameterTypes.Multichoice:
                    return "STRINGLIST";
		     
                case ConfigurationParameterTypes.Flags:
                    return "FLAGS";
		     
                case ConfigurationParameterTypes.Time:
                    return "TIME";
		     
                case ConfigurationParameterTypes.Date:
                    return "DATETIME";
		     
                case ConfigurationParameterTypes.Dropdown:
                    // A Dropdown's storage type is inferred from its default. Non-number gives
                    // STRING, an integer INTEGER and any other number DOUBLE.
                    if (!double.TryParse(param.DefaultValue, out _))
                    {
                        // if default is not a number, we assume string value
                        return "STRING";
                    }

                    // INTEGER means int range. A default of 3000000000 parses as a double but not
                    // as an int, so it yields DOUBLE here, while GetParamType reports long for it.
                    // A null default fails the double check and yields STRING. Both parses use the
                    // current culture.
                    if (int.TryParse(param.DefaultValue, out _))
                    {
                        return "INTEGER";
                    }
                    return "DOUBLE";
		     
                case ConfigurationParameterTypes.Timezone:
                    return "TIMEZONE";
		     
                case ConfigurationParameterTypes.Textfield:
                case ConfigurationParameterTypes.Password:
                default:
                    return "STRING";
            }
        }

        /// <summary>
        /// Maps a parameter type to the CLR type its value takes. Time and Date become nullable
        /// unless Required, and Flags maps to int. Timezone stays a string, even though
        /// GetXmlConfigType names it TIMEZONE.
        /// </summary>
        public static Type GetParamType(this ConfigurationParameter param)
        {
            switch (param.Type)
            {
                case ConfigurationParameterTypes.Integer:
                    return typeof(int);
		     
                case ConfigurationParameterTypes.Double:
                    return typeof(double);
		     
                case ConfigurationParameterTypes.Checkbox:
                    return typeof(bool);
		     
                case ConfigurationParameterTypes.Multichoice:
                    return typeof(string[]);
		     
                case ConfigurationParameterTypes.Flags:
                    return typeof(int);
		     
                case ConfigurationParameterTypes.Time:
                    if (param.Flags.HasFlag(ConfigurationParameterFlags.Required))
                    {
                        return typeof(TimeSpan);
                    }
                    else
                    {
                        return typeof(TimeSpan?);
                    }
			
                case ConfigurationParameterTypes.Date:
                    if (param.Flags.HasFlag(ConfigurationParameterFlags.Required))
                    {
                        return typeof(DateTime);
                    }
                    else
                    {
                        return typeof(DateTime?);
                    }
		     
                case ConfigurationParameterTypes.Dropdown:
                    // Same default-based inference as in GetXmlConfigType, but with long instead
                    // of int: "42" gives long, "2.5" double and "abc" string.
                    if (!double.TryParse(param.DefaultValue, out _))
                    {
                        // if default is not a number, we assume string value
                        return typeof(string);
                    }

                    if (long.TryParse(param.DefaultValue, out _))
                    {
                        return typeof(long);
                    }
                    return typeof(double);
		     
                case ConfigurationParameterTypes.Timezone:
                case ConfigurationParameterTypes.Textfield:
                case ConfigurationParameterTypes.Password:
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Checkbox defaults become "1" only for a case-insensitive "true", and "0" for anything
        /// else, null included. Every other type returns DefaultValue unchanged.
        /// </summary>
        public static string GetXmlDefaultValue(this ConfigurationParameter param)
        {
            if (param.Type == ConfigurationParameterTypes.Checkbox)
            {
                return (param.DefaultValue?.ToLower().Equals("true") ?? false)
                    ? "1"
                    : "0";
            }

            return param.DefaultValue;
        }
    }
}
