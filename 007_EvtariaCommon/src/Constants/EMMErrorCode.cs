namespace Evtaria.Common.Enums
{
    /// <summary>
    /// Error codes that a module sends with its info messages; mmecOK reports no error.
    /// </summary>
    public enum EMMErrorCode
    {
        mmecOK = 0,
    }
}
