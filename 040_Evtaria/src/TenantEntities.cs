/*
 * Event-argument types for tenant entities: one carries paging, entity-type, configuration-type
 * and search inputs, with a settable result list and total count for the handler to fill; the
 * other names an entity id and its tenant ids.
 */
using System;
using System.Collections.Generic;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Models.Modules;
using Evtaria.Web.UI.Tenants;

public class TenantEntitiesSelectingEventArgs : EventArgs
{
    public List<TenantEntityUIInfo> Entities { get; set; }
    public int TotalCount { get; set; }
    public EntityTypes? EntityTypes { get; internal set; }
    public ConfigurationTypes[] ConfigurationTypes { get; internal set; }
    public int StartRowIndex { get; internal set; }
    public int MaximumRows { get; internal set; }
    public string Search { get; internal set; }
}

public class TenantEntityChangeInfo : EventArgs
{
    public int EntityUniqueId { get; set; }
    public int[] TenantIds { get; set; }
}
