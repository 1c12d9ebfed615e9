/*
 * Textfield through Timezone are numbered 0 to 9 in order, while Flags is fixed at 20.
 */
using System;

namespace Evtaria.Modules.Manifest.Configuration
{
    /// <summary>
    /// Describes configuration types.
    /// </summary>
    public enum ConfigurationParameterTypes
    {
        Textfield = 0,
        Integer,
        Double,
        Checkbox,
        Multichoice,
        Time,
        Date,
        Dropdown,
        Password,
        Timezone,
        Flags = 20,
    }
}
