/*
 * Numbers the five remote action columns from zero to four.
 */
namespace Evtaria.DataAccess.EA.RemoteActions
{
	public enum RemoteActionColumns
	{
		Name = 0,
		ExecutorType = 1,
		ActionType = 2,
		ExecutionLastTimestamp = 3,
		ExecutionProfileName = 4
	}
}
