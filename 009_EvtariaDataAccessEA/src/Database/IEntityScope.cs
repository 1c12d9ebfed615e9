namespace Evtaria.DataAccess.EA.Database
{
	/// <summary>
	/// Defines basic scope properties
	/// </summary>
	public interface IEntityScope
	{
		/// <summary>
		/// Shared shape for scope rows. Implementers must expose all five members as read-write
		/// ints.
		/// </summary>
		int ID { get; set; }
		int EntityID { get; set; }
		int ScopeType { get; set; }
		int ScopeID { get; set; }
		int Options { get; set; }
	}
}
