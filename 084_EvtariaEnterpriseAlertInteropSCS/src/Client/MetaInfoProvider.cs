using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using System;
using System.Collections.Generic;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Client
{
    /// <summary>
    /// Settings provider
    /// </summary>
    public class MetaInfoProvider
    {
        private DataContext m_DataContext;

        /// <summary>
        /// Gets the data access context.
        /// </summary>
        /// <seealso cref="DataContext"/>
        protected DataContext Context
        {
            get { return m_DataContext; }
        }

        /// <summary>
        /// Creates an instance of this type.
        /// </summary>
        /// <param name="context">A data context.</param>
        /// <seealso cref="DataContext"/>
        public MetaInfoProvider(DataContext context)
        {
            m_DataContext = context;
        }

        /// <summary>
        /// Returns an Id and display name pair for each object template in the incident management
        /// configuration pack, in the order the SDK returns them; the array is empty when there are
        /// no templates.
        /// </summary>
        public KeyValuePair<Guid, string>[] GetIncidentTemplates()
        {
            List<KeyValuePair<Guid, string>> lstResult = new List<KeyValuePair<Guid, string>>();
            IList<ManagementPackObjectTemplate> templates = Context.ManagementPackIncidentManagementConfiguration.GetObjectTemplates();
            foreach (ManagementPackObjectTemplate ot in templates)
            {
                lstResult.Add(new KeyValuePair<Guid, string>(ot.Id, ot.DisplayName));
            }
            return lstResult.ToArray();
        }

        public KeyValuePair<Guid, string>[] GetIncidentStatuses()
        {
            List<KeyValuePair<Guid, string>> lstResult = new List<KeyValuePair<Guid, string>>();
            // Only direct children of this parent enumeration are read (OneLevel), so nested
            // sub-statuses are left out.
            IList<ManagementPackEnumeration> statuses = Context.Emg.EntityTypes.GetChildEnumerations(new Guid("89B34802-671E-E422-5E38-7DAE9A413EF8"), TraversalDepth.OneLevel);
            foreach (ManagementPackEnumeration mpe in statuses)
            {
                lstResult.Add(new KeyValuePair<Guid, string>(mpe.Id, mpe.DisplayName));
            }
            return lstResult.ToArray();
        }

        public KeyValuePair<Guid, string>[] GetIncidentResolutionClassifications()
        {
            List<KeyValuePair<Guid, string>> lstResult = new List<KeyValuePair<Guid, string>>();
            // Unlike the status list, this criteria query matches on the Parent field, so only
            // enumerations whose immediate parent is this ID come back.
            ManagementPackEnumerationCriteria omc = new ManagementPackEnumerationCriteria("Parent = '72674491-02CB-1D90-A48F-1B269EB83602'");
            // The result's display names may be null for entries that have no display string for
            // the current language.
            IList<ManagementPackEnumeration> classifications = Context.Emg.EntityTypes.GetEnumerations(omc);
            foreach (ManagementPackEnumeration mpe in classifications)
            {
                lstResult.Add(new KeyValuePair<Guid, string>(mpe.Id, mpe.DisplayName));
            }
            return lstResult.ToArray();
        }
    }
}
