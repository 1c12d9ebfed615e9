using System;

namespace Evtaria.Common.ModuleSettings
{
    /// <summary>
    /// Module version data sent along when module settings are requested.
    /// </summary>
    public class ModuleInformation
    {
        public Version AssemblyVersion { get; set; }
        public string FileVersion { get; set; }
        public string CopyRight { get; set; }
    }
}
