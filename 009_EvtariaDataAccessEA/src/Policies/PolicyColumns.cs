/*
 * Numbers policy columns from 0 to 5, and ExecutionCountLast24Hours takes 5 implicitly.
 */
namespace Evtaria.DataAccess.EA.Policies
{
	public enum PolicyColumns
	{
		Name = 0,
		Source = 1,
		Destination = 2,
		LastExecutionTimeStamp = 3,
		TotalExecutions = 4,
		ExecutionCountLast24Hours
	}
}
