/*
 * Extends RoleInfo with one serialized ProfileRoleOptions member; all other members are inherited.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.AccessControl
{
	[Serializable()]
	[DataContract()]
	public class ProfileRoleInfo : RoleInfo
	{
		[DataMember()]
		public ProfileRoleOptions ProfileRoleOptions { get; set; }
	}
}
