/*
 * Category options as single-bit flags; Hidden combined with HideKeywords gives 9, as it does in
 * CategoryInfoOptions.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.V2.Categories
{
    [Flags]
    public enum CategoryOptions
    {
        None                        = 0,
        Hidden                      = 1,
        DenyDelete                  = 2,
        HideOptOut                  = 4,
        HideKeywords                = 8
    }
}
