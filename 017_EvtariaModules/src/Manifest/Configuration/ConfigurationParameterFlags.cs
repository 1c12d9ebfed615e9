namespace Evtaria.Modules.Manifest.Configuration
{
    using System;

    /// <summary>
    /// Provides flags which defines certain aspects of a configuration parameters (e.g. whether is readonly or required).
    /// </summary>
    [Flags]
    public enum ConfigurationParameterFlags
    {
        /// <summary>
        /// Zero means no flags, and the rest combine as bits, so a required read-only parameter is
        /// 1 | 4 = 5.
        /// </summary>
        Default = 0,
        Required = 1,
        Secured = 2,
        Readonly = 4,
        Hidden = 8,
        AllowOtherValue = 16,
    }
}
