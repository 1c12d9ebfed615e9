/*
 * Report codes. GraphDataFormats is marked [Obsolete] without the error flag, so code that uses it
 * compiles with a warning.
 */
using System;

namespace Evtaria.Models.Reports
{
    [Obsolete]
    public enum GraphDataFormats
    {
        SVG,
        XAML
    }

    public enum AlertReportTypes
    {
        None = 0,
        OnCallPostShiftReport
    }
} // namespace
