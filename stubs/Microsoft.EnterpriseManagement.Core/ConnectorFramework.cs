// Stands in for the System Center Service Manager SDK's incremental discovery data
// (Microsoft.EnterpriseManagement.ConnectorFramework in Microsoft.EnterpriseManagement.Core): a
// batch of objects and relationships to add or remove, written to the server stand-in together.
using System;
using System.Collections.Generic;
using Microsoft.EnterpriseManagement.Common;

namespace Microsoft.EnterpriseManagement.ConnectorFramework
{
    public class IncrementalDiscoveryData
    {
        private readonly List<Action<EnterpriseManagementGroup>> m_Changes = new List<Action<EnterpriseManagementGroup>>();

        public void Add(EnterpriseManagementObject emo)
        {
            m_Changes.Add(group => group.Server.WriteObject(emo));
        }

        public void Add(CreatableEnterpriseManagementRelationshipObject relationship)
        {
            m_Changes.Add(group => relationship.Commit());
        }

        public void Remove(EnterpriseManagementObject emo)
        {
            m_Changes.Add(group => group.Server.RemoveObject(emo.Id));
        }

        public void Remove<T>(EnterpriseManagementRelationshipObject<T> relationship) where T : EnterpriseManagementObject
        {
            m_Changes.Add(group => group.Server.RemoveRelationship(relationship.Id));
        }

        public void Commit(EnterpriseManagementGroup managementGroup)
        {
            Apply(managementGroup);
        }

        public void Overwrite(EnterpriseManagementGroup managementGroup)
        {
            Apply(managementGroup);
        }

        private void Apply(EnterpriseManagementGroup managementGroup)
        {
            foreach (var change in m_Changes)
                change(managementGroup);
            m_Changes.Clear();
        }
    }
}
