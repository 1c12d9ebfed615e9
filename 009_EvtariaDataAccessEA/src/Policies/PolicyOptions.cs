/*
 * Policy options, with None at zero and DeleteWorkflowTrace at one.
 */
namespace Evtaria.DataAccess.EA.Policies
{
	public enum PolicyOptions
	{
		None = 0,
		DeleteWorkflowTrace = 1,
	}
}
