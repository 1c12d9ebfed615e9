using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Tenants;
using Evtaria.Xml;

namespace Evtaria.Common.ModuleSettings
{
    using Commands = Evtaria.Xml.Commands;

    /// <summary>
    /// Module settings received from the central service. Each field keeps its current value unless
    /// the message carries a non-empty one.
    /// </summary>
    [Serializable()]
    public class ModuleSettings
    {
        #region DatabaseOpenType enums

        public enum DatabaseOpenType
        {
            dynaset,
            snapshot,
            forwardOnly,
            dynamic
        }

        #endregion

        public string DBConnectionString { get; set; } = "";
        public string DBDateTimeFormat { get; set; } = "";

        public string AttachmentDirectory { get; set; } = "";

        public string Language { get; set; } = "";
        public string LanguageAlerts { get; set; } = "";

        public string Product { get; set; } = "";
        public string ProductName { get; set; } = "";
        public string ProductVersion { get; set; } = "";
        public string WindowsVersion { get; set; } = "";

        public string LoggingDirectory { get; set; } = "";
        public string LogFormat { get; set; } = "";

        public bool Licensed { get; set; } = true;

        public string KernelDirectory { get; set; } = "";

        public string VoiceXMLDirectory { get; set; } = "";

        /// <summary>
        /// True for a settings reply and for both kinds of settings request.
        /// </summary>
        public static bool IsModuleSettingsMessage(CXMLMessage xmlMessage)
        {
            string strCommand = xmlMessage.GetNodeValue("mm_message/mm_command/@name");
            if (string.IsNullOrEmpty(strCommand))
                return false;

            return strCommand == "ModuleSettings" ||
                   strCommand == "GetModuleSettings" ||
                   strCommand == "GetSubModuleSettings";
        }

        public enum ParsingResult
        {
            Parsed,
            NoModuleSettingsMessage,
            InvalidMessage,
            MessageExpired
        }

        public ParsingResult FromXMLMessage(CXMLMessage xmlMessage)
        {
            // By default, messages stamped more than one day before now (UTC) are rejected as
            // expired.
            return FromXMLMessage(xmlMessage, DateTime.UtcNow.Subtract(TimeSpan.FromDays(1d)));
        }

        public ParsingResult FromXMLMessage(CXMLMessage xmlMessage, DateTime dtMustNotBeOlderThan)
        {
            // Only a "ModuleSettings" reply is parsed; request messages give
            // NoModuleSettingsMessage.
            if (xmlMessage.GetNodeValue("mm_message/mm_command/@name") != "ModuleSettings")
                return ParsingResult.NoModuleSettingsMessage;

            DateTime dtSend = DateTime.MinValue;
            // The timestamp is parsed with the current culture, and the result is compared as is
            // to the cutoff.
            if (DateTime.TryParse(xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), out dtSend))
            {
                // A message stamped exactly at the cutoff still counts as valid.
                if (dtMustNotBeOlderThan.CompareTo(dtSend) > 0)
                    return ParsingResult.MessageExpired;
            }
            else
            {
                // Unable to parse the timestamp
                return ParsingResult.InvalidMessage;
            }

            System.Collections.Specialized.NameValueCollection parameterList = xmlMessage.GetCommandParameters(false);

            string dbConnectionString = parameterList["DBConnectionString"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                DBConnectionString = dbConnectionString;

            // An unrecognised value keeps the current DBOpenType, which ParseToEnum receives as
            // its fallback.
            dbConnectionString = parameterList["DBOpenType"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                DBOpenType = EnumHelper.ParseToEnum<DatabaseOpenType>(dbConnectionString, DBOpenType);


            dbConnectionString = parameterList["DBDateTimeFormat"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                DBDateTimeFormat = dbConnectionString;


            dbConnectionString = parameterList["AttachmentDir"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                AttachmentDirectory = dbConnectionString;

            dbConnectionString = parameterList["Language"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                Language = dbConnectionString;
            dbConnectionString = parameterList["AlertLanguage"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                LanguageAlerts = dbConnectionString;

            dbConnectionString = parameterList["Product"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                Product = dbConnectionString;
            dbConnectionString = parameterList["ProductName"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                ProductName = dbConnectionString;
            dbConnectionString = parameterList["ProductVersion"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                ProductVersion = dbConnectionString;
            dbConnectionString = parameterList["WindowsVersion"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                WindowsVersion = dbConnectionString;


            dbConnectionString = parameterList["LoggingDir"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                LoggingDirectory = dbConnectionString;
            dbConnectionString = parameterList["LogFormat"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                LogFormat = dbConnectionString;

            dbConnectionString = parameterList["ModuleOptions"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                ModuleOptions = EnumHelper.ParseToEnum<Commands.ModuleSettings.ModuleOptions>(dbConnectionString, ModuleOptions);
            dbConnectionString = parameterList["ModuleSuspended"];
            // Any value other than "1" means false, including "true".
            if (!string.IsNullOrEmpty(dbConnectionString))
                Suspended = dbConnectionString == "1";
            dbConnectionString = parameterList["ModuleSuspendMode"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                SuspendMode = EnumHelper.ParseToEnum<Commands.ModuleSettings.SuspendMode>(dbConnectionString, SuspendMode);

            dbConnectionString = parameterList["KernelDirectory"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                KernelDirectory = dbConnectionString;

            dbConnectionString = parameterList["VoiceXmlDirectory"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                VoiceXMLDirectory = dbConnectionString;



            // Empty entries are dropped, so "A;;B" gives two instances.
            dbConnectionString = parameterList["KernelInstances"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                KernelInstances = dbConnectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            dbConnectionString = parameterList["KernelInstanceOptions"];
            if (!string.IsNullOrEmpty(dbConnectionString))
            {
                var pOptionList = new List<Commands.ModuleSettings.KernelOptions>();
                foreach (var strOption in dbConnectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Commands.ModuleSettings.KernelOptions pOption;
                    // The parse result is ignored, so an unparsable entry still adds the default
                    // value. This keeps the index positions aligned with KernelInstances.
                    EnumHelper.TryParseToEnum<Commands.ModuleSettings.KernelOptions>(strOption, out pOption);

                    pOptionList.Add(pOption);
                }

                KernelInstancesOptions = pOptionList.ToArray();
            }
            else
            {
                // When the parameter is absent the option list is reset to empty, unlike the other
                // fields, which keep their old value.
                KernelInstancesOptions = new Commands.ModuleSettings.KernelOptions[0];
            }


            dbConnectionString = parameterList["LocalInstanceOptions"];
            if (!string.IsNullOrEmpty(dbConnectionString))
            {
                Commands.ModuleSettings.KernelOptions pOption;
                if (EnumHelper.TryParseToEnum<Commands.ModuleSettings.KernelOptions>(dbConnectionString, out pOption))
                    KernelInstanceOptionsLocal = pOption;
            }


            dbConnectionString = parameterList["Licensed"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                Licensed = dbConnectionString == "1";


            dbConnectionString = parameterList["MultiTenancyEnabled"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                MultiTenancyEnabled = dbConnectionString == "1";
            dbConnectionString = parameterList["AllowedTenantlessEntityTypes"];
            if (!string.IsNullOrEmpty(dbConnectionString))
                AllowedTenantlessEntityTypes = EnumHelper.ParseToEnum<TenantEntityTypes>(dbConnectionString, AllowedTenantlessEntityTypes);


            // Set only after a complete parse; every early return leaves it unchanged.
            Initialized = true;
            return ParsingResult.Parsed;
        }

        public static CXMLMessage CreateModuleSettingsRequest(string strServiceFrom, ModuleInformation moduleInformation)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateCommandMessage(
                0,
                strServiceFrom,
                CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                "GetModuleSettings");

            if (moduleInformation != null)
            {
                xmlMessage.PutCommandParameter("ModuleFileVersion", moduleInformation.FileVersion);
                // moduleInformation.AssemblyVersion must be set and have all four parts, otherwise
                // ToString(4) throws.
                xmlMessage.PutCommandParameter("ModuleAssemblyVersion", moduleInformation.AssemblyVersion.ToString(4));
            }

            return xmlMessage;
        }

        public static CXMLMessage CreateModuleSettingsRequest(string strServiceFrom)
        {
            return CreateModuleSettingsRequest(strServiceFrom, null);
        }

        public static CXMLMessage CreateSubModuleSettingsRequest(string strServiceFrom)
        {
            CXMLMessage xmlMessage = CXMLMessage.CreateCommandMessage(
                0,
                strServiceFrom,
                CXMLMessage.CreateModuleAddress("Internal MQ Manager"),
                "GetSubModuleSettings");

            return xmlMessage;
        }


        public bool Initialized { get; set; }

        public DatabaseOpenType DBOpenType { get; set; }

        public Commands.ModuleSettings.ModuleOptions ModuleOptions { get; set; }

        public bool Suspended { get; set; }

        public Commands.ModuleSettings.SuspendMode SuspendMode { get; set; }


        public string[] KernelInstances { get; set; }

        /// <summary>
        /// Returns the configured name that matches this machine with its configured spelling.
        /// Without a match, returns the machine name itself.
        /// </summary>
        public string KernelInstanceLocal
        {
            get
            {
                if (KernelInstances != null)
                {
                    // Use explicit kernel instance names
                    string strLocalKernel = Array.Find(KernelInstances, (i) => string.Equals(Environment.MachineName, i, StringComparison.CurrentCultureIgnoreCase));
                    if (!string.IsNullOrEmpty(strLocalKernel))
                        return strLocalKernel;
                }

                // Use machine name of running module
                return Environment.MachineName;
            }
        }


        /// <summary>
        /// Each entry applies to the KernelInstances entry at the same index.
        /// </summary>
        public Commands.ModuleSettings.KernelOptions[] KernelInstancesOptions { get; set; } // must be the same index order like KernelInstances

        public Commands.ModuleSettings.KernelOptions KernelInstanceOptionsLocal { get; set; }


        public TenantEntityTypes AllowedTenantlessEntityTypes { get; set; }

        public bool MultiTenancyEnabled { get; set; }

    }
}
