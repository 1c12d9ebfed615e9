namespace Evtaria.DataAccess.EA.Teams
{
	/// <summary>
	/// Options of a team's tag link; Unknown (0) is the plain link.
	/// </summary>
	public enum TeamTagOptions
	{
		Unknown = 0
	}
}
