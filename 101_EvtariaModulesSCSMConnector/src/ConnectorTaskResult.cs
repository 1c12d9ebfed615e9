/*
 * Immutable outcome of a connector task: an Error or Success flag plus an optional description,
 * which stays null when the one-argument constructor is used.
 */
namespace Evtaria.Modules.SCSMConnector
{
    public class ConnectorTaskResult
    {
        public enum TaskResults
        {
            Error,
            Success
        }

        public ConnectorTaskResult(TaskResults result )
        {
            Result = result;
        }

        public ConnectorTaskResult(TaskResults result, string strDescription )
        {
            Result = result;
            Description = strDescription;
        }

        public TaskResults Result { get; private set; }
        public string Description { get; private set; }
    }
}
