/*
 * Flags for statistic filters. Bits 0 to 2 add check boxes and bits 3 and up pre-check them.
 * CheckFirstTwoItems is 32 plus 64, so it includes CheckFirstOneItem.
 */
using System;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    [Flags]
    public enum FilterOptions
    {
        None = 0,

        AddTotalCheckBox = 1,
        AddGroupTotalCheckBoxes = 2,
        AddOtherCheckBox = 4,

        CheckTotal = 1 << 3,
        CheckGroupTotals = 1 << 4,
        CheckFirstOneItem = 1 << 5,
        CheckFirstTwoItems = (1 << 5) | (1 << 6),
        CheckOther = 1 << 7,

        CheckAll = 504,
    }
}
