namespace Evtaria.Modules.ITMConnector.Core.Definitions
{
    /// <summary>
    /// The severity of an ITM situation, as its definition names it (SEV= in its situation info).
    /// </summary>
    internal enum Severity
    {
        Unknown,
        Fatal,
        Critical,
        Minor,
        Warning,
        Harmless,
        Informational
    }
}
