/*
 * Bit flags for team users, each member on its own bit (1, 2, 4, 8), so any of them can be
 * combined in one value.
 */
using System;

namespace Evtaria.DataAccess.EA.Teams
{
    [Flags]
    public enum TeamUserOptions
    {
        None = 0,
        AD_NewSynchronized = 1 << 0,
        AD_UpdateSynchronized = 1 << 1,
        AD_Synchronized = 1 << 2,
        CanPlanOnCall = 1 << 3
    }
}
