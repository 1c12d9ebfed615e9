/*
 * Bit flags for contact addresses: zero means no flag is set, and one marks the address Disabled.
 */
using System;

namespace Evtaria.DataAccess.EA.Media
{
    [Flags]
    public enum ContactAddressOptions
    {
        None = 0,
        Disabled = 1
    }
}
