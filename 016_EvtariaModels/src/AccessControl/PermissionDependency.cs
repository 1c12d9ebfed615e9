/*
 * Describes a dependency from one permission to a list of target permission IDs, with an action
 * and the scopes it applies to; Clone copies each member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Evtaria.Models.AccessControl
{
	[Serializable()]
	[DataContract()]
	public class PermissionDependency : ICloneable
	{
		[DataMember()]
		public ScopeTypes ConditionalScopes { get; set; }
	
		[DataMember()]
		public PermissionDependencyActions Action { get; set; }

		[DataMember()]
		public List<int> TargetPermissionIds { get; set; }

		/// <summary>
		/// The clone shares the same TargetPermissionIds list instance, so adding to it through
		/// either object shows in both.
		/// </summary>
		public object Clone()
		{
			PermissionDependency clone = new PermissionDependency()
			{
				ConditionalScopes = this.ConditionalScopes,
				Action = this.Action,
				TargetPermissionIds = this.TargetPermissionIds
			};

			return clone;
		}
	}
}
