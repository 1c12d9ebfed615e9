/*
 * Dashboard option values, where None is zero and CustomShortcuts is one.
 */
namespace Evtaria.DataAccess.EA.Menu
{
	public enum DashboardOptions
	{
		None,
		CustomShortcuts
	}
}
