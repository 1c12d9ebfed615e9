namespace Evtaria.DataAccess.EA.Tags
{
	/// <summary>
	/// Options of a tag link row; None (0) is the plain link.
	/// </summary>
	public enum TagOptions
	{
		None = 0
	}
}
