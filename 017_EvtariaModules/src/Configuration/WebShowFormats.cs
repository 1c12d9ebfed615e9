/*
 * Bit flags, each a distinct power of two, so several can be combined in one value.
 */
using System;

namespace Evtaria.Modules.Configuration
{
    [Flags]
    public enum WebShowFormats
    {
        /// <summary>
        /// Zero, so this is the value when no flag is set.
        /// </summary>
        Unvisible = 0,
        Normal = 1,
        ReadOnly = 2,
        Password = 4,

        ShowOnSummaryPage = 8,
        AllowOtherValue = 16,
        Mandatory = 32,
        ReadOnlyOnModify = 64,
        SuppressValueInfoFormatting = 128,
        Slider = 256,
        SubListItemRadioButton = 512
    }
}
