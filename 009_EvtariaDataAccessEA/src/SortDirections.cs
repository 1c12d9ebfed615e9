/*
 * Sort directions, where Ascending is zero and so the default, and NONE is two.
 */
namespace Evtaria.DataAccess.EA
{
	public enum SortDirections
	{
		Ascending,
		Descending,
		NONE,
	}
}
