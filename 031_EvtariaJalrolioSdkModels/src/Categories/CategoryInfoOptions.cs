/*
 * Category options as single-bit flags, equal bit for bit to the V2 CategoryOptions values.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Categories
{
    [Flags]
    public enum CategoryInfoOptions
    {
        None        = 0,
        Hidden      = 1,
        DenyDelete  = 2,
        HideOptOut  = 4,
        HideKeywords  = 8
    }
}
