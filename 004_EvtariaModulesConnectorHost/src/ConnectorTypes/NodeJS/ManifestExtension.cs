/*
 * Converts time zone settings in module configuration between IANA and Windows ids.
 * ConfigTimeZonesToWindows rewrites timezone parameters in place, in the manifest's configuration
 * metadata and in each localization. It then marks the manifest as using the Windows format, so
 * later calls return at once. ConfigTimeZonesToIana goes the other way for a configuration object:
 * it returns a copy in which the timezone-typed values have been converted to IANA ids where
 * possible.
 */
using Evtaria.Common.Definitions;
using Evtaria.Common.Helper;
using Evtaria.Modules.Configuration;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Node;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS
{
    public static class ManifestExtension
    {
        /// <summary>
        /// Returns early if the manifest is already in Windows format, or if it has no metadata. In
        /// the second case the format flag is left unchanged.
        /// </summary>
        public static void ConfigTimeZonesToWindows(this ModuleManifest manifest)
        {
            if (manifest.ConfigTimeZoneFormat == TimezoneFormats.Windows)
                return;

            var configMeta = manifest?.GetConfigMetaData();

            if (configMeta == null)
                return;

            // The converted metadata is serialized back only when TimeZonesToWindows reports a
            // change.
            if (configMeta.TimeZonesToWindows())
            {
                manifest._ConfigMetaData = configMeta.ToJObject();
            }

            if (manifest.LocalizationDetails != null)
            {
                foreach (var lang in manifest.LocalizationDetails)
                {
                    // Each localization's metadata is read with the already converted base
                    // metadata passed in, and is written back only if it changed.
                    var lConfigMeta = lang.GetConfigMetaData(configMeta);
                    if (lConfigMeta != null && lConfigMeta.TimeZonesToWindows())
                    {
                        lang._ConfigMetaData = lConfigMeta.ToJObject();
                    }
                }
            }

            // Set even when nothing was converted, so the next call returns early.
            manifest.ConfigTimeZoneFormat = TimezoneFormats.Windows;

        }

        /// <summary>
        /// Touches only Timezone-typed parameters. Returns true if any default, name, value or list
        /// changed. Ids that TryIanaToWindows cannot convert are left as they are.
        /// </summary>
        static bool TimeZonesToWindows(this ConfigurationMetaData configMeta)
        {
            if (configMeta?.Parameters == null)
                return false;

            bool ret = false;

            foreach (var param in configMeta.Parameters.Where(p => p.Type == ConfigurationParameterTypes.Timezone))
            {
                // convert default value to Windows timezone
                if (!string.IsNullOrEmpty(param.DefaultValue) && DateTimeHelper.TryIanaToWindows(param.DefaultValue, out string winDefaultValue))
                {
                    ret = true;
                    param._DefaultValue = new JValue(winDefaultValue);
                }

                // convert list to Windows timezone
                if (param.Values?.Any() == true)
                {
                    // ieteare in place and modify the values
                    foreach (var v in param.Values)
                    {
                        // Name and Value are converted independently, so either one can change on
                        // its own.
                        if (DateTimeHelper.TryIanaToWindows(v.Name, out string name))
                        {
                            ret = true;
                            v.Name = name;
                        }

                        if (DateTimeHelper.TryIanaToWindows(v.Value, out string value))
                        {
                            ret = true;
                            v.Value = value;
                        }
                    }
                }

                // set the list of systems supported time zones if list is empty
                if (param.Values == null || !param.Values.Any())
                {
                    ret = true;
                    param.Values = DateTimeHelper.GetSupportedWindowsTimeZones().Select(tz => new ConfigurationParameterValue() { Value = tz.Id }).ToList();
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the original config unchanged when metadata or parameters are missing. Otherwise
        /// it returns a new object with copied parameters, so the caller's config is never
        /// modified.
        /// </summary>
        public static ConfigObject ConfigTimeZonesToIana(this ModuleManifest manifest, ConfigObject config)
        {
            var configMeta = manifest?.GetConfigMetaData();

            if (configMeta?.Parameters == null || config?.Parameters == null)
                return config;

            var convertedConfig = new ConfigObject
            {
                ServiceId = config.ServiceId
                , MemberId = config.MemberId
                , Parameters = new List<ConfigParam>()
            };

            foreach (var param in config.Parameters)
            {
                var prm = new ConfigParam()
                {
                    Name = param.Name,
                    Enrypt = param.Enrypt,
                    Type = param.Type,
                    Value = param.Value
                };

                // Null or empty values skip the lookup. A value is converted only if a Timezone
                // metadata parameter has the same name and TryWindowsToIana succeeds; otherwise
                // the copied value stays.
                var value = param?.Value?.ToString();

                if (!string.IsNullOrEmpty(value))
                {
                    if (configMeta.Parameters.FirstOrDefault(p => p.Type == ConfigurationParameterTypes.Timezone && p.Name == param.Name) != null)
                    {
                        if (DateTimeHelper.TryWindowsToIana(value, out string iana))
                        {
                            prm.Value = iana;
                        }
                    }
                }

                convertedConfig.Parameters.Add(prm);
            }

            return convertedConfig;
        }
    }
}
