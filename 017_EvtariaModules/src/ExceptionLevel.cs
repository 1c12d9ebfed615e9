namespace Evtaria.Modules
{
    /// <summary>
    /// Defines on which level an exception occurs.
    /// </summary>
    public enum ExceptionLevel
    {
        /// <summary>
        /// The values start at 3, so a cast from zero or from an unlisted number gives no named
        /// level.
        /// </summary>
        Warning = 3,
        Error = 4,
        Fatal = 5
    }
}
