/*
 * Branch options as flags; ManualBilling is the only bit defined.
 */
using System;

namespace Evtaria.Jalrolio.Sdk.Models.Branches
{
    [Flags]
    public enum BranchOptions
    {
        None        = 0,
        ManualBilling = 1,
    }
}
