/*
 * Text match kinds, where Equals is zero and so the default value.
 */
namespace Evtaria.DataAccess.EA
{
	public enum SearchTypes
	{
		Equals,
		StartsWith,
		Contains
	}
}
