/*
 * Plain data shapes for a tenant integrity check. A status block records whether a run is in
 * progress or has failed, its start and end times, and its texts. A list of inconsistencies goes
 * with it, each naming a tenant plus a parent and a child entity, with a preformatted HTML message
 * and re-check text.
 */
using Evtaria.Common.Definitions.EnterpriseAlert;
using System;
using System.Collections.Generic;

namespace Evtaria.Web.UI.Tenants
{
	public class TenantInconsistencyEntityData
	{
		public int Id { get; set; }
		public string Name { get; set; }

		public EntityTypes Type { get; set; }
		public string TypeName { get; set; }
		public string IconUrl { get; set; }
	}

	public class TenantInconsistencyData
	{
		public int TenantID { get; set; }
		public string TenantName { get; set; }
		public TenantInconsistencyEntityData ParentEntity { get; set; }
		public TenantInconsistencyEntityData ChildEntity { get; set; }

		public string MessageHtml { get; set; }

		public string ReCheckText { get; set; }
	}

	public class TenantIntegrityCheckStatusData
	{
		public bool IsRunning { get; set; }

		public bool IsError { get; set; }

		public DateTime? StartTime { get; set; }

		public DateTime? EndTime { get; set; }

		public string StatusText { get; set; }

		public string InfoText { get; set; }
	}

	public class TenantIntegrityCheckData
	{
		public TenantIntegrityCheckStatusData Status { get; set; }

		public List<TenantInconsistencyData> Inconsistencies { get; set; }
	}
}
