using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.DataAccess.EA
{
	/// <summary>
	/// A user, subscription user or team as offered in a pick list: Name is the login or team
	/// name, FullName the name shown, and DisplayName what the list finally shows.
	/// </summary>
	public class SystemObjectInfo
	{
		public int? ID { get; set; }
		public string Name { get; set; }
		public string FullName { get; set; }
		public string DisplayName { get; set; }
		public EntityTypes SystemType { get; set; }
	}
}
