/*
 * Four modes for editing a flags value, with None at zero, then Override, Combine and Subtract.
 */
namespace Evtaria.DataAccess.EA
{
	public enum FlagsEditMode
	{
		None,
		Override,
		Combine,
		Subtract
	}
}
