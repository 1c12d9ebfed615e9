using Evtaria.Common.Helper;
using Evtaria.Common.Definitions;
using Evtaria.Modules.Manifest;
using System.Collections.Generic;
using Evtaria.Modules.Manifest.Configuration;
using System.Linq;
using Evtaria.Node;
using System;
using Evtaria.Modules.Configuration;
using Newtonsoft.Json.Linq;

namespace Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS
{
	public static class ManifestExtension
	{
		/// <summary>
		/// Converts all IANA Timezones in manifest and localization parameters to Windows Timezones, if manifest is not yet converted.
		/// </summary>
		public static void ConfigTimeZonesToWindows(this ModuleManifest manifest)
		{
			// Runs once per manifest; the format flag is set at the end so later calls return
			// straight away.
			if (manifest.ConfigTimeZoneFormat == TimezoneFormats.Windows)
				return;
			ConfigurationMetaData configMeta = manifest?.GetConfigMetaData();
			if (configMeta == null)
				return;
			if (configMeta.TimeZonesToWindows())
			{
				manifest._ConfigMetaData = configMeta.ToJObject();
			}
			if (manifest.LocalizationDetails != null)
			{
				foreach (var locDetails in manifest.LocalizationDetails)
				{
					// Localized metadata is built from the base metadata and converted on its own.
					var locConfigMeta = locDetails.GetConfigMetaData(configMeta);
					if (locConfigMeta != null && locConfigMeta.TimeZonesToWindows())
					{
						locDetails._ConfigMetaData = locConfigMeta.ToJObject();
					}
				}
			}
			manifest.ConfigTimeZoneFormat = TimezoneFormats.Windows;
		}

		private static bool TimeZonesToWindows(this ConfigurationMetaData configMeta)
		{
			if (configMeta?.Parameters == null)
				return false;
			bool isNewMeta = false;
			// Only parameters of Timezone type are converted; any other parameter is left
			// unchanged.
			foreach(var param in configMeta.Parameters.Where(p => p.Type == ConfigurationParameterTypes.Timezone))
			{
				if (!string.IsNullOrEmpty(param.DefaultValue) && DateTimeHelper.TryIanaToWindows(param.DefaultValue, out string win))
				{
						isNewMeta = true;
						param._DefaultValue = new JValue(win);
				}
				// Both the display name and the value of each choice are converted where they
				// parse as IANA.
				if (param.Values?.Any() == true)
				{
					foreach (var value in param.Values)
					{
						if (DateTimeHelper.TryIanaToWindows(value.Name, out string valueWin))
						{
							isNewMeta = true;
							value.Name = valueWin;
						}
						if (DateTimeHelper.TryIanaToWindows(value.Value, out valueWin))
						{
							isNewMeta = true;
							value.Value = valueWin;
						}
					}
				}
				else if (param.Values?.Any() != true)
				{
					isNewMeta = true;
					param.Values = DateTimeHelper.GetSupportedWindowsTimeZones().Select(tz => new ConfigurationParameterValue { Value = tz.Id }).ToList();
				}
			}
			return isNewMeta;
		}

		/// <summary>
		/// Converts all Windows Timezones in config parameters to IANA Timezones, if config is not yet converted and config contains information about configuration meta data, which has Timezone parameters
		/// </summary>
		/// <param name="manifest">Manifest object, which contains information about timezone config parameters</param>
		/// <param name="config">Config before conversion</param>
		/// <returns>Returns new config object with IANA Timezones</returns>
		public static ConfigObject ConfigTimeZonesToIana(this ModuleManifest manifest, ConfigObject config)
		{
			var configMeta = manifest?.GetConfigMetaData();
			if (configMeta?.Parameters == null || config?.Parameters == null)
				return config;
			var ret = new ConfigObject();
			ret.ServiceId = config.ServiceId;
			ret.MemberId = config.MemberId;
			ret.Parameters = new System.Collections.Generic.List<ConfigParam>();
			foreach (var param in config.Parameters)
			{
				var newConfigParam = new ConfigParam
				{
					Name = param.Name,
					Enrypt = param.Enrypt,
					Type = param.Type,
					Value = param.Value
				};
				var val = param?.Value?.ToString();
				// A value is converted only when it is non-empty, its name matches a Timezone
				// parameter in the metadata, and it parses as a Windows zone.
				if (!string.IsNullOrEmpty(val) && configMeta.Parameters.FirstOrDefault(p => p.Type == ConfigurationParameterTypes.Timezone && p.Name == param.Name) != null && DateTimeHelper.TryWindowsToIana(val, out val))
				{
					newConfigParam.Value = val;
				}
				ret.Parameters.Add(newConfigParam);
			}
			return ret;
		}
	}
}
