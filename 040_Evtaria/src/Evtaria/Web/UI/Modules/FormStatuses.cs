namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Error bits 1, 2, 4 and 8 are distinct; OK (0) sets no bit.
    /// </summary>
    public enum FormStatuses
    {
        OK                  = 0,

        Error               = 1,
        ErrorBackAllowed    = 1 << 1,
        ErrorRetryAllowed   = 1 << 2,
        ErrorItemNoFound    = 1 << 3,
    }
}
