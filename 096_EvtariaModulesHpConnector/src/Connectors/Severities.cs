/*
 * Lists severities with implicit values, Critical 0 through Normal 5.
 */
namespace Evtaria.Modules.HpConnector.Connectors
{
    public enum Severities
    {
        Critical,
        Major,
        Minor,
        Warning,
        Informational,
        Normal
    }
}
